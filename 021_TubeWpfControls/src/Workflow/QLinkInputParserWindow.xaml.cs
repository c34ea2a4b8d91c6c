using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Brilato.Core;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// A window around a <see cref="QLinkInputParserControl"/>: a typed or scanned input is split
    /// by the regular expression into its named groups, and every input that matches is reported
    /// by <see cref="ResultsChanged"/>.
    /// </summary>
    public partial class QLinkInputParserWindow : CleanWindow
    {
        /// <summary>
        /// Raised with a copy of the named groups and their values each time the input matches
        /// the expression (in Configuration mode also when the expression changes and matches).
        /// </summary>
        public event Action<Dictionary<string, string>> ResultsChanged;

        /// <param name="expression">Regular expression with named capture groups.</param>
        /// <param name="namedGroups">The group names to report.</param>
        /// <param name="mode">Parse hides the expression, Configuration lets it be edited.</param>
        public QLinkInputParserWindow(string expression, string[] namedGroups, QLinkExpressionInputMode mode)
        {
            InitializeComponent();

            ParserControl.Mode = mode;
            // The expression panel follows the mode only when the mode changes, so it is set for
            // the default mode too.
            ParserControl.ShowExpressionPanel = mode == QLinkExpressionInputMode.Configuration;
            ParserControl.AddNamedCaptureGroups(namedGroups ?? new string[0]);
            ParserControl.SetExpressionString(expression ?? string.Empty);

            ParserControl.SampleChanged += text => RaiseResultsChanged();
            ParserControl.ExpressionChanged += text => RaiseResultsChanged();

            Loaded += (s, e) => ParserControl.textBoxSample.Focus();
        }

        /// <summary>
        /// The modal form: asks for the roll information the configuration selects, typed into
        /// fields (Text mode) or parsed from a scanned code. On OK, Results holds it by the keys
        /// of nqConst and ShowDialog returns true.
        /// </summary>
        public QLinkInputParserWindow(QLinkRollInfoInputConfiguration config)
            : this(config.Expression, config.NamedGroups, config.ConfigurationEnabled ? QLinkExpressionInputMode.Configuration : QLinkExpressionInputMode.Parse)
        {
            m_Config = config;
            Topmost = config.Topmost;
            ButtonOK.Visibility = Visibility.Visible;
            if (config.InputMode == global::QLinkExpressionInputMode.Text)
            {
                ParserControl.Visibility = Visibility.Collapsed;
                TextInputPanel.Visibility = Visibility.Visible;
                SetField(TextBoxOrderID, QLinkBarcodeInformationFlags.OrderID, config.RollInfo.OrderID);
                SetField(TextBoxArticleID, QLinkBarcodeInformationFlags.ArticleID, config.RollInfo.ArticleID);
                SetField(TextBoxRollID, QLinkBarcodeInformationFlags.RollID, config.RollInfo.RollNumber);
            }
        }

        private readonly QLinkRollInfoInputConfiguration m_Config;

        /// <summary>
        /// The confirmed roll information, by the keys of nqConst.
        /// </summary>
        public Dictionary<string, string> Results { get; } = new Dictionary<string, string>();

        private void SetField(TextBox box, QLinkBarcodeInformationFlags flag, string value)
        {
            box.Text = value;
            box.IsEnabled = m_Config.Selection.HasFlag(flag);
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Results.Clear();
            if (TextInputPanel.Visibility == Visibility.Visible)
            {
                AddSelected(nqConst.KeyName_OrderID, QLinkBarcodeInformationFlags.OrderID, TextBoxOrderID.Text);
                AddSelected(nqConst.KeyName_ArticleID, QLinkBarcodeInformationFlags.ArticleID, TextBoxArticleID.Text);
                AddSelected(nqConst.KeyName_RollID, QLinkBarcodeInformationFlags.RollID, TextBoxRollID.Text);
            }
            else
            {
                foreach (var result in ParserControl.Results.Where(r => r.Value != "-"))
                {
                    Results[result.Key] = result.Value;
                }
            }
            DialogResult = true;
        }

        private void AddSelected(string key, QLinkBarcodeInformationFlags flag, string value)
        {
            if (m_Config.Selection.HasFlag(flag) && !string.IsNullOrWhiteSpace(value))
            {
                Results[key] = value.Trim();
            }
        }

        private void RaiseResultsChanged()
        {
            ResultsChanged?.Invoke(new Dictionary<string, string>(ParserControl.Results));
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
