/*
 * Lets a user test a regular expression against sample text and shows the values of a registered
 * set of named capture groups. Every edit of either text box re-runs the match, rebuilding the
 * Results dictionary and the list model from scratch; the events fire only when the pattern
 * matches. Registered group names that the pattern lacks are listed with "-". The Mode property
 * shows the expression panel only in Configuration mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// Interaction logic for QLinkInputParserControl.xaml
    /// </summary>
    public partial class QLinkInputParserControl : UserControl
    {
        public static readonly DependencyProperty ShowExpressionPanelProperty =
            DependencyProperty.Register("ShowExpressionPanel", typeof(bool), typeof(QLinkInputParserControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(QLinkExpressionInputMode), typeof(QLinkInputParserControl),
                new PropertyMetadata(QLinkExpressionInputMode.Configuration, ModePropertyChangedCallback));

        public bool ShowExpressionPanel
        {
            get => (bool)GetValue(ShowExpressionPanelProperty);
            set => SetValue(ShowExpressionPanelProperty, value);
        }

        public QLinkExpressionInputMode Mode
        {
            get => (QLinkExpressionInputMode)GetValue(ModeProperty);
            set { SetValue(ModeProperty, value); }
        }

        public Dictionary<string, string> Results { get; private set; } = new Dictionary<string, string>();

        List<string> m_NamedCaptureGroups = new List<string>();
        /// <summary>
        /// Both events start with an empty handler, so they can be invoked without a null check
        /// even when nobody subscribed.
        /// </summary>
        public event Action<string> ExpressionChanged = d => { };
        public event Action<string> SampleChanged = d => { };
        public ListViewModel ListViewModel
        {
            get => m_ListViewModel;
            set
            {
                if (m_ListViewModel != value)
                {
                    m_ListViewModel = value;
                }
            }
        }

        private ListViewModel m_ListViewModel = new ListViewModel();

        public QLinkInputParserControl()
        {
            // Set before InitializeComponent so that the XAML bindings resolve against this
            // control's own properties, such as ShowExpressionPanel and ListViewModel.
            DataContext = this;
            InitializeComponent();

            // The handlers are attached after InitializeComponent, because the named text boxes
            // exist only once the XAML has loaded.
            textBoxSample.TextChanged += TextBoxSample_TextChanged;
            textBoxFilterExpression.TextChanged += TextBoxFilterExpression_TextChanged;
            textBoxSample.Focus();
        }

        static void ModePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is QLinkInputParserControl i) || e.NewValue == e.OldValue)
                return;

            i.Mode = (QLinkExpressionInputMode)e.NewValue;
            // Keeps the panel visible only in Configuration; in Parse mode it is hidden, leaving
            // just the sample input and results.
            i.ShowExpressionPanel = i.Mode == QLinkExpressionInputMode.Configuration;
        }


        public void SetExpressionString(string ex)
        {
            // The handler is detached so that setting the text programmatically does not raise
            // ExpressionChanged, while the results are still recomputed against the current
            // sample.
            textBoxFilterExpression.TextChanged -= TextBoxFilterExpression_TextChanged;
            textBoxFilterExpression.Text = ex;
            UpdateResults();
            textBoxFilterExpression.TextChanged += TextBoxFilterExpression_TextChanged;
        }

        public void AddNamedCaptureGroups(string[] groups)
        {
            foreach (string group in groups)
            {
                // Checking against the growing list skips duplicates, both ones already registered
                // and repeats within the same array, so each name is held once and Results.Add can
                // never meet the same key twice.
                if (!IsKnownName(group))
                {
                    m_NamedCaptureGroups.Add(group);
                }
            }
        }

        private void TextBoxFilterExpression_TextChanged(object sender, EventArgs e)
        {
            if (UpdateResults())
            {
                ExpressionChanged.Invoke(textBoxFilterExpression.Text);
            }
        }

        private void TextBoxSample_TextChanged(object sender, EventArgs e)
        {
            if (UpdateResults())
            {
                SampleChanged?.Invoke(textBoxSample.Text);
            }
        }

        /// <summary>
        /// Evaluate the regular expression and show the named groups
        /// </summary>
        /// <returns>True if the expression matches the sample text</returns>
        bool UpdateResults()
        {
            string regexString = textBoxFilterExpression.Text;
            string sampletext = textBoxSample.Text;

            // Both collections are cleared first, so a failed or non-matching run leaves them
            // without stale values from the previous text.
            Results.Clear();
            ListViewModel.Clear();

            try
            {
                // An invalid pattern makes this throw an ArgumentException, which the catch below
                // handles.
                var regex = new Regex(regexString);
                var match = regex.Match(sampletext);

                if (match.Success)
                {
                    string[] groupNames = regex.GetGroupNames();

                    foreach (string name in groupNames)
                    {
                        var group = match.Groups[name];
                        // Only registered names are reported, so implicit groups such as "0" or
                        // numbered groups are skipped unless they were registered. A registered
                        // group that did not take part in the match yields an empty string.
                        if (IsKnownName(name))
                        {
                            AddExpressionResult(name, group.Value);
                        }
                    }

                    // For example, pattern "(?<Roll>\d+)-(?<Order>\w+)" on "12-AB" with Roll,
                    // Order and Article registered gives Roll=12, Order=AB and Article="-".
                    AddMissingTags(regex.GetGroupNames());

                    return true;
                }
            }
            catch (ArgumentException)
            {
                // With an unparsable pattern, no name is available, so every registered group is
                // listed as "-". The method then returns false and raises no event.
                AddMissingTags(new string[0]);
            }
            // A valid pattern that does not match also ends here, but unlike the exception path it
            // leaves the results empty.
            return false;
        }

        private void AddMissingTags(string[] availableNames)
        {
            var availableGroups = new List<string>(availableNames);

            foreach (string name in m_NamedCaptureGroups)
            {
                if (!availableGroups.Contains(name))
                {
                    AddExpressionResult(name, "-", true);
                }
            }
        }

        /// <summary>
        /// Check if the capture group name is known
        /// </summary>
        /// <param name="name">Name of the capture group to look for</param>
        /// <returns>True if name was added as a named capture group</returns>
        bool IsKnownName(string name)
        {
            return m_NamedCaptureGroups.Any(p => p == name);
        }

        private void AddExpressionResult(string key, string value, bool colorize = false)
        {
            Results.Add(key, value);
            ListViewModel.AddKeyValue(key, value);
        }

    }

    public enum QLinkExpressionInputMode { Configuration, Parse }


    [Flags]
    public enum QLinkBarcodeInformationFlags { None = 0, RollID = 1, OrderID = 2, ArticleID = 4 , Any = 7}
}
