/*
 * Settings error; CameraSettingsBase.Save() throws it when no file is recorded.
 */
using System;

namespace JalbeNix.Vision.Exceptions
{
    public class CameraSettingsException : Exception
    {
        public CameraSettingsException(string message)
    : base(message)
        { }
    }
}
