using System;
using System.Collections.Generic;
using System.Windows;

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
