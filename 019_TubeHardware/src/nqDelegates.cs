using System;

namespace TubeHardware
{
    /// <summary>
    /// Delegate for update distance between images by interrupt.
    /// </summary>
    /// <param name="fullResolution">Determines encoder resolution, that used for controller.
    /// If <b>true</b> - 2^13 impulses (8192) per encoder revolution, else - 2^11 impulses (2048) per encoder revolution.</param>
    /// <param name="encoderPulses">it is number of pulses of encoder for this image traversing</param>
    /// <param name="resetTriggerOffsetControl">it is parameter to control of resetting trigger offset</param>
    public delegate void NotifyUpdateDistanceBetweenImagesHandler(bool fullResolution, int encoderPulses, ResetTriggerOffsetControl resetTriggerOffsetControl);
    /// <summary>
    /// Delegate for update special mode - sample and scanning switching.
    /// </summary>
    /// <param name="fullResolution">Determines encoder resolution, that used for controller.
    /// If <b>true</b> - 2^13 impulses (8192) per encoder revolution, else - 2^11 impulses (2048) per encoder revolution.</param>
    /// <param name="currentDistanceBetweenImages_EncoderPulses">it is number of pulses of encoder for setting distance between images</param>
    public delegate void NotifyUpdateSpecialModesHandler(bool fullResolution, ushort currentDistanceBetweenImages_EncoderPulses);    
    /// <summary>
    /// Delegate for update trigger offset.
    /// </summary>
    /// <param name="fullResolution">Determines encoder resolution, that used for controller.
    /// If <b>true</b> - 2^13 impulses (8192) per encoder revolution, else - 2^11 impulses (2048) per encoder revolution.</param>
    /// <param name="encoderPulses">it is number of pulses of encoder for this image traversing</param>
    public delegate void NotifyUpdateTriggerOffsetHandler(bool fullResolution, int encoderPulses);
}
