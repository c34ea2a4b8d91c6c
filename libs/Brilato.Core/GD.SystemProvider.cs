using System;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// Handler of an event that carries the name of what it is about, e.g. the job saved.
    /// </summary>
    public delegate void NamedSenderHandler(string name);

    /// <summary>
    /// Handler of an event that carries nothing but that it happened.
    /// </summary>
    public delegate void SenderHandler();

    public static partial class GD
    {
        /// <summary>
        /// Events about the job that all parts of the program follow.
        /// </summary>
        public static class SystemProvider
        {
            /// <summary>
            /// Raised when a job is saved, with the folder that holds the job's settings and the
            /// job's name. Without a job the folder is the configuration folder and the name
            /// nqDirectory.noJob_subdir.
            /// </summary>
            public static event Action<string, string> SaveJobEvent;

            /// <summary>
            /// Raised when a job is loaded, with the same two arguments as SaveJobEvent.
            /// </summary>
            public static event Action<string, string> LoadJobEvent;

            /// <summary>
            /// Raised after SaveJobEvent with the name of the job that was saved.
            /// </summary>
            public static event NamedSenderHandler JobSaved;

            /// <summary>
            /// Raised when the job named by the storage service is to be loaded; the main window
            /// stops the threads, loads it and starts again.
            /// </summary>
            public static event Action LoadNewJob;

            /// <summary>
            /// Raised when the reference image is to be dropped; the main window drops it.
            /// </summary>
            public static event Action DiscardReferenceImageEvent;

            public static void RaiseDiscardReferenceImageEvent()
            {
                DiscardReferenceImageEvent?.Invoke();
            }

            /// <summary>
            /// Raised when the reference image is to be shown again from the reference buffer,
            /// e.g. after its settings changed; the main window shows it.
            /// </summary>
            public static event Action RefreshReferenceImageEvent;

            public static void RaiseRefreshReferenceImageEvent()
            {
                RefreshReferenceImageEvent?.Invoke();
            }

            /// <summary>
            /// Raised when the inspection is to stop; the main window stops it. With the
            /// inspection button disabled as well: DeactivateInspectionAndDisableInspectionButtonEvent.
            /// </summary>
            public static event Action DeactivateInspectionEvent;

            public static event Action DeactivateInspectionAndDisableInspectionButtonEvent;

            /// <summary>
            /// Asks the main window to stop the inspection; disableInspectionButton also keeps
            /// it from being started again until the button is enabled.
            /// </summary>
            public static void RaiseDeactivateInspectionEvent(bool disableInspectionButton)
            {
                if (disableInspectionButton)
                    DeactivateInspectionAndDisableInspectionButtonEvent?.Invoke();
                else
                    DeactivateInspectionEvent?.Invoke();
            }

            /// <summary>
            /// Raised when the zones changed, so the averaged minimum and maximum images and the
            /// inspection zones built from them are made anew.
            /// </summary>
            public static event Action InvalidateMinMaxImagesEvent;

            public static void RaiseInvalidateMinMaxImagesEvent()
            {
                InvalidateMinMaxImagesEvent?.Invoke();
            }

            /// <summary>
            /// Raised with the new ratio when the rewinder's retrospect ratio (how much of the
            /// roll map is shown behind the position) changes.
            /// </summary>
            public static event Action<int> RewinderRetroSpectChanged;

            /// <summary>
            /// Raised when the distance from the camera to the defect marker changes.
            /// </summary>
            public static event Action CameraToDefectChanged;

            /// <summary>
            /// Raised when the distance from the camera to the target (the signal output) changes.
            /// </summary>
            public static event Action TargetPositionChanged;

            /// <summary>
            /// Raised with the roll map settings when their appearance (direction, lane order,
            /// smallest defect, bookmarks) changes.
            /// </summary>
            public static event Action<IRollMapExtendedSettings> ChangeRollMapAppearanceEvent;

            public static void RaiseRewinderRetroSpectChanged(int ratio)
            {
                RewinderRetroSpectChanged?.Invoke(ratio);
            }

            public static void RaiseCameraToDefectChanged()
            {
                CameraToDefectChanged?.Invoke();
            }

            public static void RaiseTargetPositionChanged()
            {
                TargetPositionChanged?.Invoke();
            }

            public static void RaiseChangeRollMapAppearanceEvent(IRollMapExtendedSettings rollMapSettings)
            {
                ChangeRollMapAppearanceEvent?.Invoke(rollMapSettings);
            }

            /// <summary>
            /// Tells every listener that the job in the given folder is being saved.
            /// </summary>
            public static void RaiseSaveJobEvent(string directory, string jobName)
            {
                SaveJobEvent?.Invoke(directory, jobName);
                JobSaved?.Invoke(jobName);
            }

            /// <summary>
            /// Asks for the job named by the storage service to be loaded.
            /// </summary>
            public static void RaiseLoadNewJobEvent()
            {
                LoadNewJob?.Invoke();
            }

            /// <summary>
            /// Tells every listener that the job in the given folder is being loaded.
            /// </summary>
            public static void RaiseLoadJobEvent(string directory, string jobName)
            {
                LoadJobEvent?.Invoke(directory, jobName);
            }
        }
    }
}
