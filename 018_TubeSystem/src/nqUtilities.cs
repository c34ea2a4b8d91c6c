using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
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

        /// <summary>
        /// Makes target the reference of repeats repeats of the web in source from its row
        /// offsetY on, with extraLines rows kept above and below them: the rows go to the top of
        /// target, whose top line becomes extraLines, rows in use those of source (one repeat)
        /// and columns in use width.
        /// </summary>
        public static void CopyBufferNTimesLength(ExclusiveNativeBuffer source, ExclusiveNativeBuffer target, int repeats, int offsetY, int extraLines, int width)
        {
            source.Lock();
            target.Lock();
            try
            {
                target.TopLine = extraLines;
                target.CopyLines(source, offsetY - extraLines, 0, -extraLines, repeats * source.RowsInUse + 2 * extraLines);
                target.RowsInUse = source.RowsInUse;
                target.ColumnsInUse = width;
            }
            finally
            {
                target.Unlock();
                source.Unlock();
            }
        }

        /// <summary>
        /// Counts the rows of an image sequence read in place from the ring buffer: the first
        /// image starts it again; each image adds the lines to the next one (for the last image
        /// the caller gives the rows that are left of it).
        /// </summary>
        public static void AppendBufferContinuousSkip(bool isFirstImage, bool isLastImage, int linesToSkip, ref int rowsInUse)
        {
            rowsInUse = (isFirstImage ? 0 : rowsInUse) + linesToSkip;
        }

        /// <summary>
        /// Saves the red, green and blue buffers as three bitmap files in the folder.
        /// </summary>
        public static void SaveRGBBuffers(Brilato.Core.nqRGBBuffers buffers, string directory, string redFileName, string greenFileName, string blueFileName)
        {
            SaveBuffer(buffers.R, directory, redFileName);
            SaveBuffer(buffers.G, directory, greenFileName);
            SaveBuffer(buffers.B, directory, blueFileName);
        }

        /// <summary>
        /// Saves the width by height pixels at the top left of the buffer as a bitmap file.
        /// </summary>
        public static void SaveBufferCR(ExclusiveNativeBuffer buffer, string directory, string fileName, int width, int height)
        {
            ExclusiveNativeSnapshootBuffer part = buffer.CreateCircularSnapShot(buffer.TopLine, height);
            part.RowsInUse = height;
            part.ColumnsInUse = width;
            SaveBuffer(part, directory, fileName);
        }

        /// <summary>
        /// Saves count ints of native memory as a text file in the folder, valuesPerLine to a
        /// line, separated by semicolons.
        /// </summary>
        public static void SaveInt32Array(IntPtr values, string directory, string fileName, int count, int valuesPerLine)
        {
            var numbers = new int[Math.Max(0, count)];
            if (values != IntPtr.Zero)
            {
                Marshal.Copy(values, numbers, 0, numbers.Length);
            }
            valuesPerLine = Math.Max(1, valuesPerLine);
            Directory.CreateDirectory(directory);
            using (var writer = new StreamWriter(Path.Combine(directory, fileName)))
            {
                for (int i = 0; i < numbers.Length; i += valuesPerLine)
                {
                    writer.WriteLine(string.Join(";", numbers.Skip(i).Take(valuesPerLine)));
                }
            }
        }
    }
}
