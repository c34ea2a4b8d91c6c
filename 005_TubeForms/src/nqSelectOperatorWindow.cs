using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeControls;
using TubeResources;

namespace TubeForms
{
    /// <summary>
    /// Asks who operates the machine before a report is written: one of the operators chosen
    /// lately (the PDF report settings' RecentOperators) or a new name typed on the on-screen
    /// keyboard. OK puts the chosen operator first in that list, where the report reads it.
    /// </summary>
    public class nqSelectOperatorWindow : Form
    {
        /// <summary>
        /// Operators the list keeps at most.
        /// </summary>
        public const int MaximumRecentOperators = 10;

        private readonly ListBox listBox_Operators = new ListBox();
        private readonly Button button_NewOperator = new Button();
        private readonly Button button_OK = new Button();
        private readonly Button button_Cancel = new Button();

        private static IPdfReportSettings PdfReportSettings => ServiceExtensions.Settings?[SettingsType.PdfReport] as IPdfReportSettings;

        public nqSelectOperatorWindow()
        {
            Text = UserMessages.OPERATOR;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 320);
            BackColor = Color.White;
            TopMost = true;

            listBox_Operators.SetBounds(10, 10, 340, 240);
            listBox_Operators.Font = new Font(Font.FontFamily, 14F);
            listBox_Operators.Items.AddRange((PdfReportSettings?.RecentOperators ?? Enumerable.Empty<string>()).Cast<object>().ToArray());
            if (listBox_Operators.Items.Count > 0)
            {
                listBox_Operators.SelectedIndex = 0;
            }
            listBox_Operators.SelectedIndexChanged += (s, e) => button_OK.Enabled = listBox_Operators.SelectedItem != null;

            button_NewOperator.SetBounds(10, 260, 110, 50);
            button_NewOperator.Text = "+";
            button_NewOperator.Click += button_NewOperator_Click;

            button_OK.SetBounds(130, 260, 105, 50);
            button_OK.Text = "OK";
            button_OK.Enabled = listBox_Operators.SelectedItem != null;
            button_OK.Click += button_OK_Click;

            button_Cancel.SetBounds(245, 260, 105, 50);
            button_Cancel.Text = "X";
            button_Cancel.DialogResult = DialogResult.Cancel;
            CancelButton = button_Cancel;
            button_Cancel.Click += (s, e) => Cancel?.Invoke(Owner, this);

            Controls.AddRange(new Control[] { listBox_Operators, button_NewOperator, button_OK, button_Cancel });
        }

        /// <summary>
        /// The operator chosen with OK; null until then.
        /// </summary>
        public string SelectedOperator { get; private set; }

        /// <summary>
        /// A typed name that is in the list already selects that entry.
        /// </summary>
        private void button_NewOperator_Click(object sender, EventArgs e)
        {
            string name = nqTextKeyboard.GetStringFromTextKeyboard(string.Empty)?.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            int index = listBox_Operators.Items.IndexOf(name);
            if (index < 0)
            {
                index = 0;
                listBox_Operators.Items.Insert(0, name);
            }
            listBox_Operators.SelectedIndex = index;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            SelectedOperator = listBox_Operators.SelectedItem as string;
            if (SelectedOperator == null)
            {
                return;
            }

            IPdfReportSettings settings = PdfReportSettings;
            if (settings != null)
            {
                settings.RecentOperators = MoveToFront(settings.RecentOperators, SelectedOperator);
            }
            OK?.Invoke(Owner as nqCreateReportWindow, this);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The operators with the chosen one first and the others in their order, without
        /// doubles, at most MaximumRecentOperators: choosing B from [A, B, C] gives [B, A, C].
        /// </summary>
        public static ObservableCollection<string> MoveToFront(ObservableCollection<string> operators, string chosen)
        {
            var others = (operators ?? Enumerable.Empty<string>()).Where(o => o != chosen).Distinct();
            return new ObservableCollection<string>(new[] { chosen }.Concat(others).Take(MaximumRecentOperators));
        }
    
        /// <summary>
        /// Raised with the owner (the report window) and this window when an operator is chosen.
        /// </summary>
        public event Action<nqCreateReportWindow, Form> OK;

        /// <summary>
        /// Raised with the owner and this window when the choice is cancelled.
        /// </summary>
        public event Action<Form, Form> Cancel;
    }
}
