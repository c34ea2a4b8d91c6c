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
            /// <summary>
            /// Events of the traversing camera: Brilato.Core.SystemProvider.Instance.TraversingCamera.
            /// </summary>
            public static TraversingCameraEvents TraversingCamera => Brilato.Core.SystemProvider.Instance.TraversingCamera;

            /// <summary>
            /// Asks the main window to take a new reference image, or a new reference image
            /// sequence of the traversing camera, or to drop that sequence.
            /// </summary>
            public static event Action GrabNewReferenceImageEvent;
            public static event Action GrabNewReferenceImageSequenceEvent;
            public static event Action DiscardReferenceImageSequenceEvent;

            public static void RaiseDiscardReferenceImageSequenceEvent()
            {
                DiscardReferenceImageSequenceEvent?.Invoke();
            }

            /// <summary>
            /// Asks the main window to show the settings anew in the settings window.
            /// </summary>
            public static event Action UpdateSettingsWindowEvent;

            /// <summary>
            /// Raised with a web viewing setting that changed, and whether its left-right mirror
            /// changed.
            /// </summary>
            public static event Action<nqWebViewingSetting, bool> ChangeWebViewingSetting;

            /// <summary>
            /// Raised when the information shown (camera and system state) is to be updated.
            /// </summary>
            public static event Action UpdateInfosEvent;

            public static void RaiseUpdateInfosEvent()
            {
                UpdateInfosEvent?.Invoke();
            }

            /// <summary>
            /// Raised when the rotation of the stripe camera images changed.
            /// </summary>
            public static event Action StripeCameraImageRotationChangedEvent;

            public static void RaiseStripeCameraImageRotationChangedEvent()
            {
                StripeCameraImageRotationChangedEvent?.Invoke();
            }

            /// <summary>
            /// Raised when the repeat length changed.
            /// </summary>
            public static event Action RepeatLengthChangedEvent;

            public static void RaiseRepeatLengthChangedEvent()
            {
                RepeatLengthChangedEvent?.Invoke();
            }

            /// <summary>
            /// Raised before a dialog is shown and after it closed (with its name).
            /// </summary>
            public static event Action BeforeDialogShownEvent;
            public static event Action<string> AfterDialogClosedEvent;

            public static void RaiseBeforeDialogShownEvent()
            {
                BeforeDialogShownEvent?.Invoke();
            }

            public static void RaiseAfterDialogClosedEventEvent(string dialogName)
            {
                AfterDialogClosedEvent?.Invoke(dialogName);
            }

            /// <summary>
            /// Raised when the strobe window has shown its new image.
            /// </summary>
            public static event Action StrobeWindowUpdateCompletedEvent;

            public static void RaiseStrobeWindowUpdateCompletedEvent()
            {
                StrobeWindowUpdateCompletedEvent?.Invoke();
            }

            /// <summary>
            /// Raised with whether the system is ready for inspection (a valid reference, the
            /// controls enabled).
            /// </summary>
            public static event Action<bool> ReadyForInspectionEvent;

            public static void RaiseReadyForInspectionEvent(bool ready)
            {
                ReadyForInspectionEvent?.Invoke(ready);
            }

            /// <summary>
            /// Raised when a new job has loaded, with whether the live view is to start again.
            /// </summary>
            public static event Action<bool> LoadNewJobFinished;

            public static void RaiseLoadNewJobFinishedEvent(bool doRestartLiveView)
            {
                LoadNewJobFinished?.Invoke(doRestartLiveView);
            }

            /// <summary>
            /// Raised to ask for the production state to move on (on to off or off to on), with
            /// whether a stop is to be confirmed by the user first.
            /// </summary>
            public static event Action<bool> RequestProductionStateChangeEvent;

            public static void RaiseRequestProductionStateChangeEvent(bool confirmationRequired)
            {
                RequestProductionStateChangeEvent?.Invoke(confirmationRequired);
            }

            /// <summary>
            /// Raised when the live view's zoom changed, so the live view lays its images out
            /// anew.
            /// </summary>
            public static event StrobeWindowZoomChangedEventHandler StrobeWindowZoomChangedEvent;

            public static void RaiseStrobeWindowZoomChangedEvent()
            {
                StrobeWindowZoomChangedEvent?.Invoke();
            }

            /// <summary>
            /// Raised with true while the live view is to draw no new images (e.g. while its zoom
            /// is being changed), and with false when it is to draw them again.
            /// </summary>
            public static event StrobeWindowChangeSuppressShowImageBufferStateEventHandler StrobeWindowChangeSuppressShowImageBufferStateEvent;

            public static void RaiseStrobeWindowChangeSuppressShowImageBufferStateEvent(bool doSuppress)
            {
                StrobeWindowChangeSuppressShowImageBufferStateEvent?.Invoke(doSuppress);
            }

            /// <summary>
            /// Raised when the live view is to show its last image again (e.g. after the visual
            /// settings changed), from whichever source it came.
            /// </summary>
            public static event Action RequestStrobeWindowUpdateEvent;

            public static void RaiseRequestStrobeWindowUpdateEvent()
            {
                RequestStrobeWindowUpdateEvent?.Invoke();
            }

            /// <summary>
            /// Raised when the defect queue was switched on or off (GD.Production.AllowDefectQueue).
            /// </summary>
            public static event Action ShowDefectQueueChanged;

            public static void RaiseShowDefectQueueChanged()
            {
                ShowDefectQueueChanged?.Invoke();
            }

            public static void RaiseChangeWebViewingSetting(nqWebViewingSetting webViewingSetting, bool leftRightMirrorIsChanged)
            {
                ChangeWebViewingSetting?.Invoke(webViewingSetting, leftRightMirrorIsChanged);
            }
        }
    }
}
