using System.Windows.Controls;
using Brilato.Core.SystemSettings.QLink;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem.Workflow.Settings;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// The QLink configuration's roll information input, as the settings window shows it: a
    /// <see cref="QLinkInputParserControl"/> over the configured expression and named groups. While
    /// configuration is enabled the expression can be edited against a sample, and an edited
    /// expression that matches is stored in the QLink configuration.
    /// </summary>
    public class QLinkRollInfoInputControl : UserControl
    {
        private readonly QLinkInputParserControl m_Parser = new QLinkInputParserControl();
        private bool m_ConfigurationEnabled = true;

        public QLinkRollInfoInputControl()
        {
            QLinkConfiguration configuration = Configuration;
            if (configuration != null)
            {
                m_Parser.AddNamedCaptureGroups(configuration.NamedCaptureGroups ?? new string[0]);
                m_Parser.SetExpressionString(configuration.InputExpression ?? string.Empty);
            }
            m_Parser.ExpressionChanged += OnExpressionChanged;
            Content = m_Parser;
        }

        /// <summary>
        /// The roll information the input starts from.
        /// </summary>
        public RollInfoInput RollInfo { get; private set; } = RollInfoInput.CreateEmpty();

        /// <summary>
        /// False shows the parser without its expression, as the operator sees it when scanning.
        /// </summary>
        public bool ConfigurationEnabled
        {
            get { return m_ConfigurationEnabled; }
            set
            {
                m_ConfigurationEnabled = value;
                m_Parser.Mode = value ? QLinkExpressionInputMode.Configuration : QLinkExpressionInputMode.Parse;
            }
        }

        /// <summary>
        /// Starts the input over from rollInfo (an empty one when null); the sample is cleared.
        /// </summary>
        public void SetRollInputInfo(RollInfoInput rollInfo)
        {
            RollInfo = rollInfo ?? RollInfoInput.CreateEmpty();
            m_Parser.textBoxSample.Text = string.Empty;
        }

        private static QLinkConfiguration Configuration =>
            ServiceExtensions.Settings?[SettingsType.QLinkConfiguration] as QLinkConfiguration;

        private void OnExpressionChanged(string expression)
        {
            QLinkConfiguration configuration = Configuration;
            if (m_ConfigurationEnabled && configuration != null)
            {
                configuration.InputExpression = expression;
            }
        }
    }
}
