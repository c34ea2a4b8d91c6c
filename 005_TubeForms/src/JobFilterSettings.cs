/*
 * A dialog for editing a regular expression and testing it live against a sample string. Each edit
 * in either text box recompiles the expression, matches the sample and lists the value of every
 * named group that is also listed in the QLink NamedCaptureGroups setting. Configured names that
 * the expression does not define are listed in red with "-". An invalid expression disables OK,
 * and the Expression property returns the text as typed.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeForms
{
    public partial class JobFilterSettings : nqForm
    {
        public string Expression { get { return this.textBoxFilterExpression.Text; } }

        /// <summary>
        /// The parameterless form starts from the stored QLink input expression.
        /// </summary>
        public JobFilterSettings() : this(QLinkConfig.InputExpression)
        {
            ShowCancelButtonOnly();
        }

        public JobFilterSettings(string expression) 
        {
            InitializeComponent();

            this.btnCancelClose.Visible = true;
            this.textBoxFilterExpression.Text = expression;
        }

        private static IQLinkSettings QLinkConfig
        {
            get { return Settings[SettingsType.QLinkSettings] as IQLinkSettings; }
        }

        private void textBoxFilterExpression_TextChanged(object sender, EventArgs e)
        {
            UpdateResults();
        }

        private void textBoxSample_TextChanged(object sender, EventArgs e)
        {
            UpdateResults();
        }

        /// <summary>
        /// Rebuilds the result list from scratch on each call. If the sample does not match, the
        /// list stays empty but OK stays enabled, since only a pattern that fails to compile counts
        /// as an error.
        /// </summary>
        private void UpdateResults()
        {
            string expression = this.textBoxFilterExpression.Text;
            string sample = this.textBoxSample.Text;

            this.listViewResults.Items.Clear();
            try
            {
                Regex regex = new Regex(expression);
                Match match = regex.Match(sample);
                if (match.Success)
                {
                    foreach (string name in regex.GetGroupNames())
                    {
                        // A group that took no part in the match yields an empty Value, which is
                        // listed as a blank entry rather than in red.
                        Group group = match.Groups[name];
                        if (IsKnownName(name))
                        {
                            AddExpressionResult(name, group.Value, false);
                        }
                    }
                    AddMissingTags(regex.GetGroupNames());
                }
                this.btnOkClose.Enabled = true;
            }
            catch (ArgumentException)
            {
                // With no compiled pattern, every configured name is shown as missing.
                AddMissingTags(new string[0]);
                this.btnOkClose.Enabled = false;
            }
        }

        private void AddMissingTags(string[] availableNames)
        {
            var available = new System.Collections.Generic.List<string>(availableNames);
            foreach (string name in QLinkConfig.NamedCaptureGroups)
            {
                if (!available.Contains(name))
                {
                    AddExpressionResult(name, "-", true);
                }
            }
        }

        private bool IsKnownName(string name)
        {
            foreach (string name2 in QLinkConfig.NamedCaptureGroups)
            {
                if (name2 == name) return true;
            }
            return false;
        }

        private void AddExpressionResult(string key, string value, bool colorize)
        {
            var item = new ListViewItem(key, 0);
            if (colorize) item.ForeColor = System.Drawing.Color.Red;
            item.SubItems.Add(value);
            this.listViewResults.Items.Add(item);
        }

        #region keyboard support
        /// <summary>
        /// Both text boxes open the Windows on-screen keyboard on every click.
        /// </summary>
        private void textBoxFilterExpression_Click(object sender, EventArgs e)
        {
            Process.Start("osk.exe");
        }

        private void textBoxSample_Click(object sender, EventArgs e)
        {
            Process.Start("osk.exe");
        }
        #endregion
    }
}
