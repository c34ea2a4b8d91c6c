using System.IO;
using System.Linq;

namespace TubeSystem
{
    /// <summary>
    /// File names and name formats of the system.
    /// </summary>
    public static class nqFile
    {
        /// <summary>
        /// Time stamp in file and folder names; sorts in time order and holds no character a file
        /// name forbids.
        /// </summary>
        public const string CasualDateTimeFormat = "yyyy-MM-dd_HH-mm-ss";

        public const string DefinitionUserSettingsFileName = "UserSettings.xml";
        public const string DefinitionSystemSettingsFileName = "SystemSettings.xml";
        public const string DefinitionWebViewingFileName = "WebViewingSettings.xml";
        public const string DefinitionScanModeInspectionFileName = "ScanModeInspectionSettings.xml";
        public const string DefinitionMeasurementFileName = "MeasurementSettings.xml";

        /// <summary>
        /// Written at start and deleted at a proper exit; found at start, the last exit was not.
        /// </summary>
        public const string SystemShutdownCookie = "SystemShutdown.cookie";

        public const string ReferenceFileName = "Reference.bmp";
        public const string MinRedFileName = "MinRed.bmp";
        public const string MinGreenFileName = "MinGreen.bmp";
        public const string MinBlueFileName = "MinBlue.bmp";
        public const string MaxRedFileName = "MaxRed.bmp";
        public const string MaxGreenFileName = "MaxGreen.bmp";
        public const string MaxBlueFileName = "MaxBlue.bmp";
        public const string TraverseCameraReferenceImageFileName = "TraverseCameraReference.bmp";
        public const string TraverseCameraReferenceComputationFileName = "TraverseCameraReferenceComputation.bin";
        public const string TraversingCameraSyncLedsOnImageFileName = "TraversingCameraSyncLedsOn.bmp";
        public const string TraversingCameraSyncLedsOffImageFileName = "TraversingCameraSyncLedsOff.bmp";

        /// <summary>
        /// Debug image of the inspection zones, named after the inspections that use them.
        /// </summary>
        public static string GetInspectionZonesFileName(bool coarseInspection, bool fineInspection)
        {
            return "InspectionZones" + (coarseInspection ? "_Coarse" : string.Empty) + (fineInspection ? "_Fine" : string.Empty) + ".bmp";
        }

        /// <summary>
        /// Raw stripe stream of one camera; {0} is the camera index.
        /// </summary>
        public const string OutputSimulationStreamFileNamePattern = "SimulationStream{0}.raw";

        /// <summary>
        /// Replaces every character a file name may not hold, and each of additionalInvalidChars,
        /// by replacement.
        /// </summary>
        public static string MakeSafeFileName(string name, char[] additionalInvalidChars, char replacement)
        {
            return AuxiliaryFunctions.IO.Files.MakeSafeFileName(name, additionalInvalidChars, replacement);
        }
    }
}
