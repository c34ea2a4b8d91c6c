using System;
using System.Drawing;
using System.IO;
using JalbeNix.ServiceRegistry;
using Native;
using NLog;
using TubeSystem;

namespace Brilato.Core.Inspection
{
    /// <summary>
    /// The zone map of the job (see ZonePixelMapColors): one repeat of the reference image, its
    /// full width, in which the pixel zones are drawn. It is saved with the job as FileName and
    /// read again when a job is loaded (GD.SystemProvider's save and load events); without a
    /// saved map, or when the reference image has another size, the map is empty (white).
    /// </summary>
    public class ZoneMapService : IService
    {
        /// <summary>
        /// Name of the zone map's file in the job folder.
        /// </summary>
        public const string FileName = "ZonePixelMap.png";

        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly object m_Lock = new object();
        private ExclusiveNativeBuffer m_ZonePixelMap;

        public ZoneMapService()
        {
            GD.SystemProvider.SaveJobEvent += OnSaveJob;
            GD.SystemProvider.LoadJobEvent += OnLoadJob;
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.ZoneMapService;

        /// <summary>
        /// The zone map at the size of one repeat of the reference image (GD.Memory.mReference:
        /// its width by its rows in use; one pixel while there is none); a map of another size is
        /// replaced by an empty one.
        /// </summary>
        public ExclusiveNativeBuffer ZonePixelMap
        {
            get
            {
                lock (m_Lock)
                {
                    ExclusiveNativeBuffer reference = GD.Memory.mReference;
                    int width = reference != null && reference.RowsInUse > 0 ? reference.Width : 1;
                    int height = reference != null && reference.RowsInUse > 0 ? reference.RowsInUse : 1;
                    if (m_ZonePixelMap == null || m_ZonePixelMap.Width != width || m_ZonePixelMap.Height != height)
                    {
                        m_ZonePixelMap?.Dispose();
                        m_ZonePixelMap = new ExclusiveNativeBuffer("ZonePixelMap", width, height, 4, false, true, true);
                    }
                    return m_ZonePixelMap;
                }
            }
        }

        /// <summary>
        /// Takes the map drawn in the zone editor (top left on the map, as far as it fits).
        /// </summary>
        public void SetZonePixelMap(Bitmap zoneMap)
        {
            ExclusiveNativeBuffer map = ZonePixelMap;
            map.Lock();
            try
            {
                map.FromBitmap(zoneMap, false);
                map.ColumnsInUse = map.Width;
                map.RowsInUse = map.Height;
            }
            finally
            {
                map.Unlock();
            }
        }

        /// <summary>
        /// True while this is the registered zone map; one replaced in the registry no longer
        /// saves or loads.
        /// </summary>
        private bool IsRegistered => ReferenceEquals(ServiceExtensions.Services[ServiceType.ZoneMapService], this);

        /// <summary>
        /// Writes the zone map into the job folder directory.
        /// </summary>
        public void Save(string directory, string jobName)
        {
            Save(directory, jobName, false);
        }

        /// <summary>
        /// A job save also writes the reference while one is present, and else removes the
        /// job's reference image, so that its next load asks for a new one.
        /// </summary>
        private void OnSaveJob(string directory, string jobName)
        {
            Save(directory, jobName, true);
        }

        private void Save(string directory, string jobName, bool withReference)
        {
            if (!IsRegistered)
            {
                return;
            }
            try
            {
                ExclusiveNativeBuffer map = ZonePixelMap;
                map.Lock();
                try
                {
                    using (Bitmap bitmap = map.ToBitmap(false))
                    {
                        bitmap.Save(Path.Combine(directory, FileName), System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                finally
                {
                    map.Unlock();
                }
                if (withReference && GD.Production.ReferenceImagePresent)
                {
                    nqUtilities.SaveBuffer(GD.Memory.mReference, directory, nqFile.ReferenceFileName, -GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat, GD.SystemSettings.RepeatsInReferenceImage * GD.Memory.mReference.RowsInUse + 2 * GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat);
                }
                else if (withReference)
                {
                    File.Delete(Path.Combine(directory, nqFile.ReferenceFileName));
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "The zone map or reference of job {0} could not be saved to {1}", jobName, directory);
            }
        }

        private void OnLoadJob(string directory, string jobName)
        {
            if (!IsRegistered)
            {
                return;
            }
            string path = Path.Combine(directory, FileName);
            ExclusiveNativeBuffer map = ZonePixelMap;
            map.Lock();
            try
            {
                FillWhite(map);
                if (File.Exists(path))
                {
                    using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                    using (var bitmap = new Bitmap(stream))
                    {
                        if (bitmap.Width == map.Width && bitmap.Height == map.Height)
                        {
                            map.FromBitmap(bitmap, false);
                        }
                        else
                        {
                            log.Warn("The zone map of job {0} ({1} x {2}) does not fit the reference ({3} x {4}); it starts empty", jobName, bitmap.Width, bitmap.Height, map.Width, map.Height);
                        }
                    }
                }
                map.ColumnsInUse = map.Width;
                map.RowsInUse = map.Height;
            }
            catch (Exception ex)
            {
                log.Error(ex, "The zone map of job {0} could not be read from {1}", jobName, path);
            }
            finally
            {
                map.Unlock();
            }
        }

        private static void FillWhite(ExclusiveNativeBuffer map)
        {
            using (var white = new Bitmap(map.Width, map.Height))
            {
                using (Graphics g = Graphics.FromImage(white))
                {
                    g.Clear(ZonePixelMapColors.Empty);
                }
                map.FromBitmap(white, false);
            }
        }
    }
}
