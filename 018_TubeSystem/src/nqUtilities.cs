using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Native;
using NLog;

namespace TubeSystem
{
    /// <summary>
    /// Helpers of the processing: image buffers saved for debugging, outside programs started.
    /// </summary>
    public static class nqUtilities
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts the program with the arguments; a missing path or a failed start is logged.
        /// </summary>
        public static void StartApplication(string path, string arguments)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                log.Warn("Application '{0}' not found", path);
                return;
            }
            try
            {
                Process.Start(path, arguments);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                log.Warn(e, "Application '{0}' could not be started", path);
            }
        }

        /// <summary>
        /// Saves the rows and columns in use of the buffer as a bitmap file in the folder.
        /// </summary>
        public static void SaveBuffer(ExclusiveNativeBuffer buffer, string directory, string fileName)
        {
            Directory.CreateDirectory(directory);
            buffer.Lock();
            try
            {
                using (Bitmap image = buffer.ToBitmap())
                    image.Save(Path.Combine(directory, fileName), ImageFormat.Bmp);
            }
            finally
            {
                buffer.Unlock();
            }
        }

        /// <summary>
        /// Saves rows rows of the buffer, the first firstRow rows from its top line (negative:
        /// above it), as a bitmap file in the folder.
        /// </summary>
        public static void SaveBuffer(ExclusiveNativeBuffer buffer, string directory, string fileName, int firstRow, int rows)
        {
            ExclusiveNativeSnapshootBuffer part = buffer.CreateCircularSnapShot(buffer.TopLine + firstRow, rows);
            part.RowsInUse = rows;
            part.ColumnsInUse = buffer.ColumnsInUse;
            SaveBuffer(part, directory, fileName);
        }
    }
}
