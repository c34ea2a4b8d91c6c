using TubeSystem.Workflow.Settings;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// How the roll information window asks for a roll: typed into fields (Text) or read from a
    /// scanned code by the expression's named groups (Barcode), which of order, article and roll
    /// it asks for, and the values it starts with.
    /// </summary>
    public class QLinkRollInfoInputConfiguration
    {
        public QLinkRollInfoInputConfiguration(bool topmost, global::QLinkExpressionInputMode inputMode, QLinkBarcodeInformationFlags selection,
            string expression, string[] namedGroups, RollInfoInput rollInfo, bool configurationEnabled)
        {
            Topmost = topmost;
            InputMode = inputMode;
            Selection = selection;
            Expression = expression ?? string.Empty;
            NamedGroups = namedGroups ?? new string[0];
            RollInfo = rollInfo ?? RollInfoInput.CreateEmpty();
            ConfigurationEnabled = configurationEnabled;
        }

        public bool Topmost { get; }

        /// <summary>
        /// The program's roll info input mode (global QLinkExpressionInputMode: None, Text,
        /// Barcode).
        /// </summary>
        public global::QLinkExpressionInputMode InputMode { get; }

        public QLinkBarcodeInformationFlags Selection { get; }
        public string Expression { get; }
        public string[] NamedGroups { get; }
        public RollInfoInput RollInfo { get; }

        /// <summary>
        /// The expression can be edited in the window.
        /// </summary>
        public bool ConfigurationEnabled { get; }
    }
}
