/*
 * Collects a new cylinder's name and length through on-screen keyboards and hands them back as
 * UserEnteredName and UserEnteredLength_mm once the dialog closes with OK. Each text box click
 * opens a keyboard, stores the result in a field and calls CheckOkButtonEnabled, which enables OK
 * only for a non-blank, unused name and a positive length. The unit button flips the input unit
 * flag, which is static on nqSelectCylinderWindow and so shared with it. It then relabels itself,
 * converts the shown length and invokes the callback passed to the constructor.
 */
using System;
using System.Windows.Forms;
using Brilato.Core;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry;
using TubeResources;
using TubeContracts;
using TubeControls;

namespace TubeForms
{
    public partial class nqAddCylinderWindow : Form
    {
        private string userEnteredName;
        /// <summary>
        /// -1 means no length has been entered yet; CheckOkButtonEnabled treats any value at or
        /// below zero as invalid, so OK stays disabled until a positive length arrives.
        /// </summary>
        private double userEnteredLength_mm = -1;
        private string localMessageMillimeter;
        private string localMessageTeeth;
        private string localMessageInch;
        /// <summary>
        /// Invoked after each unit toggle; it may be null, which the null-conditional call allows.
        /// </summary>
        private Action cylinderLengthUnitChangedAction;

        #region Properties
        public string UserEnteredName { get { return userEnteredName; } }
        public double UserEnteredLength_mm { get { return userEnteredLength_mm; } }

        #endregion

        #region Constructor
        public nqAddCylinderWindow(string localMessageMillimeter, string localMessageInch, string localMessageTeeth, Action changeCylinderLengthInputUnitAction)
        {
            InitializeComponent();
            this.label_Cylinder.Text = UserMessages.CYLINDER;

            this.localMessageMillimeter = localMessageMillimeter;
            this.localMessageInch = localMessageInch;
            this.localMessageTeeth = localMessageTeeth;
            cylinderLengthUnitChangedAction = changeCylinderLengthInputUnitAction;
        }
        #endregion

        #region GUI
        private void nqAddCylinderWindow_Load(object sender, System.EventArgs e)
        {
            ConfigureControls();
        }

        /// <summary>
        /// Sets all GUI controls to their correct value and availability.
        /// </summary>
        private void ConfigureControls()
        {
            // Enabled only when both boxes hold text; after the first input, CheckOkButtonEnabled
            // takes over with the stricter checks.
            button_OK.Enabled = (textBox_Cylinder.Text != "" && textBox_UserEnteredLength.Text != "");

            //Sets cylinder length input unit display from teeth to mm or the way around
            butUnitSelect.Text = nqSelectCylinderWindow.CylinderLengthInputUnitIsTeeth ? localMessageTeeth : (m_UserIOSettings.Metric ? localMessageMillimeter : localMessageInch);
        }

        /// <summary>
        /// Called after every change to name, length or unit, so the button state always reflects
        /// the latest values and the current name list.
        /// </summary>
        private void CheckOkButtonEnabled()
        {
            //if any input is invalid don't let the user press "Ok"
            if (string.IsNullOrWhiteSpace(userEnteredName) || userEnteredLength_mm <= 0 || nqSelectCylinderWindow.IsNameInUse(userEnteredName))
            {
                button_OK.Enabled = false;
            }
            else
            {
                button_OK.Enabled = true;
            }
        }

        private void textBox_Cylinder_Click(object sender, System.EventArgs e)
        {
            string cylinderName = nqTextKeyboard.GetStringFromTextKeyboard(textBox_Cylinder.Text);
            // A null result means the keyboard was dismissed, so nothing changes.
            if (cylinderName != null)
            {
                // Check if a cylinder with that name already exists
                if (nqSelectCylinderWindow.IsNameInUse(cylinderName))
                {
                    nqMessageBox.Show("A cylinder with this name already exists.", nqMessageBox.nqMessageBoxButton.OK, true);
                    // Returning here keeps any previously accepted name and leaves the OK state as
                    // it was.
                    return;
                }
                userEnteredName = cylinderName;
                textBox_Cylinder.Text = userEnteredName;
                CheckOkButtonEnabled();
            }
        }

        private void textBox_UserEnteredLength_Click(object sender, System.EventArgs e)
        {
            // The keyboard opens empty rather than with the current value, so each entry starts
            // over.
            double? cylinderLength = nqNumKeyboard.GetDoubleFromNumericalKeyboard("");
            // get the value of the length the user has entered 
            if (cylinderLength.HasValue)
            {
                // In teeth the box shows a whole number, but the stored length is converted from
                // the unrounded value: entering 95.6 shows "96" while the conversion receives
                // 95.6.
                textBox_UserEnteredLength.Text = nqSelectCylinderWindow.CylinderLengthInputUnitIsTeeth  ? cylinderLength.Value.ToString("0") : cylinderLength.Value.ToString();
                userEnteredLength_mm           = nqSelectCylinderWindow.EnteredUserLengthToMillimeter(cylinderLength.Value);
                
                CheckOkButtonEnabled();
            }
        }

        private void button_OK_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Changes the unit cylinder lengths may be typed in.
        /// </summary>
        /// <param name="sender">The object which sends the message.</param>
        /// <param name="e">The content of the message.</param>
        private void butUnitSelect_Click(object sender, EventArgs e)
        {
            // The flag is toggled first so that ConfigureControls below labels the button with the
            // new unit.
            nqSelectCylinderWindow.CylinderLengthInputUnitIsTeeth = !nqSelectCylinderWindow.CylinderLengthInputUnitIsTeeth;
            ConfigureControls();
            CheckOkButtonEnabled();

            // Only the displayed text is converted; userEnteredLength_mm keeps its earlier value.
            // Teeth in metric mode are shown with no decimals, while every other result gets
            // three.
            if (!string.IsNullOrEmpty(textBox_UserEnteredLength.Text))
            {
                if (m_UserIOSettings.Metric)
                {
                    // The text is reparsed with double.Parse, so it must still be in the form
                    // written by the earlier ToString call.
                    textBox_UserEnteredLength.Text = nqSelectCylinderWindow.CylinderLengthInputUnitIsTeeth ? nqSelectCylinderWindow.MillimeterToTeeth(double.Parse(textBox_UserEnteredLength.Text)).ToString("0")
                                                                                                           : nqSelectCylinderWindow.TeethToMillimeter(double.Parse(textBox_UserEnteredLength.Text)).ToString("0.000");
                }
                else
                {
                    textBox_UserEnteredLength.Text = nqSelectCylinderWindow.CylinderLengthInputUnitIsTeeth ? nqSelectCylinderWindow.InchToTeeth(double.Parse(textBox_UserEnteredLength.Text)).ToString("0.000") 
                                                                                                           : nqSelectCylinderWindow.TeethToInch(double.Parse(textBox_UserEnteredLength.Text)).ToString("0.000");
                }
            }

            // notify subscribers about unit change
            cylinderLengthUnitChangedAction?.Invoke();
        }
        
        private void nqAddCylinderWindow_Shown(object sender, EventArgs e)
        {
            this.BringToFront();
            // Keeps the dialog above other windows once it has been shown.
            this.TopMost = true;
        }
        #endregion

        #region Services and settings
        /// <summary>
        /// Read from the settings registry on each access; the as cast yields null if the entry is
        /// not an IUserIOSettings.
        /// </summary>
        private IUserIOSettings m_UserIOSettings { get { return ServiceExtensions.Settings[SettingsType.UserIO] as IUserIOSettings; } }
        #endregion        
    }
}
