using System;
using System.Drawing;
using System.IO;
using NLog;

namespace Brilato.Core
{
    /// <summary>
    /// The template the lane detection works with: the image of the template (article) the press
    /// asked for, read from the job's folder.
    /// </summary>
    public class LaneDetectionServiceSettingsItem
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static LaneDetectionServiceSettingsItem Instance { get; } = new LaneDetectionServiceSettingsItem();

        /// <summary>
        /// The template image; null while none is loaded.
        /// </summary>
        public Bitmap Template { get; private set; }

        /// <summary>
        /// Reads the template image from the file (the file stays free); a file that is missing
        /// or no image leaves no template.
        /// </summary>
        public void LoadTemplate(string file)
        {
            Template?.Dispose();
            Template = null;
            try
            {
                using (Image image = Image.FromFile(file))
                    Template = new Bitmap(image);
                log.Info("Lane detection template {0} loaded", file);
            }
            catch (FileNotFoundException)
            {
                log.Warn("Lane detection template {0} not found", file);
            }
            catch (OutOfMemoryException)
            {
                // GDI+ reports a file that is no image this way.
                log.Warn("Lane detection template {0} is no image", file);
            }
        }
    }
}
