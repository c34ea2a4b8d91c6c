/*
 * Converts a file's four version parts into a Version, for example parts 4, 91, 1, 0 give
 * 4.91.1.0.
 */
using System;
using System.Diagnostics;

namespace JalbeNix.Vision.Extensions
{
    public static class FileVersionInfoExtension
    {
        public static Version ToVersion(this FileVersionInfo fvi)
        {
            return new Version(fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
        }
    }
}
