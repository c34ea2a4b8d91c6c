/*
 * A Windows Forms dialog for choosing, adding, renaming and deleting cylinder entries kept in the
 * shared cylinder settings, and for editing the selected entry's entered length and length offset.
 * The list box is filled from the sorted settings. Selecting an item copies that entry's
 * millimetre values into the local fields and shows them in the current display unit. The two
 * clickable length boxes open a numeric keyboard, then write converted, clamped millimetre values
 * straight into the selected entry. Lengths are always held in millimetres, and only the display
 * switches between teeth, millimetres and inches. All settings objects are fetched from the
 * service registry on each access.
 */
using AuxiliaryFunctions;
using Brilato.Core;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TubeContracts;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.EagleView;
using TubeControls;

namespace TubeForms
{
    public class nqSelectCylinderWindow : Form
    {
        private IContainer components;
        private nqCustomListBox touchScrollListBox_Cylinders;
        private Button button_Cancel;
        private Button button_OK;
        private TextBox textBox_UserEnteredLength;
        private Label label_UserEnteredLength;
        private Label labelUnitMillimeter;
        private Button button_Add;
        private Button button_Delete;
        private Label label_LengthOffset;
        private TextBox textBox_LengthOffset;
        private Label label_uni2;
        private Label label_Real;
        private TextBox textBox_RealLength;
        private Label label_uni3;
        internal Button butUnitSelect;
        private Label labelUnitTeeth;
        private Label labelUnitInch;
        private Button button_Rename;
        /// <summary>
        /// The entry that the length and rename handlers write to directly, so edits reach this
        /// object as soon as they are entered, not when OK is pressed. It is null when the list has
        /// no selection.
        /// </summary>
        public nqCylinderSetting SelectedCylinder;
        /// <summary>
        /// Local millimetre copy of the selected entry's length; the offset handler clamps against
        /// this value, and unit toggling reconverts from it.
        /// </summary>
        private double userEnteredLength_mm;
        private double lengthOffset_mm;
        public const string FormatMillimeter = "0.000";
        public const string FormatTeeth = "0";
        /// <summary>
        /// Backed by a shared user-interface setting, so the teeth/length choice outlives this
        /// window and is seen by every instance.
        /// </summary>
        public static bool CylinderLengthInputUnitIsTeeth
        {
            get
            {
                return EagleViewSettings.CylinderLengthInputUnitIsTeeth;
            }
            set
            {
                EagleViewSettings.CylinderLengthInputUnitIsTeeth = value;
            }
        }
        /// <summary>
        /// Teeth are shown as whole numbers; millimetres and inches both use three decimals.
        /// </summary>
        public static string UserEnteredLengthFormat
        {
            get
            {
                if (!CylinderLengthInputUnitIsTeeth)
                {
                    return FormatMillimeter;
                }
                return FormatTeeth;
            }
        }
        public nqSelectCylinderWindow()
        {
            InitializeComponent();
            CheckAddButtonEnabled();
        }
        /// <summary>
        /// Converts a keyboard value in the current input unit to millimetres and clamps it to 0 up
        /// to the camera's maximum distance between images. For example, 100 teeth gives 317.5 mm,
        /// 2 inches gives 50.8 mm, and a negative entry becomes 0.
        /// </summary>
        public static double EnteredUserLengthToMillimeter(double valueEntered)
        {
            if (CylinderLengthInputUnitIsTeeth)
            {
                return AuxMath.LimitValue(TeethToMillimeter(valueEntered), 0.0, ImageAcquisitionSettings.TraversingCamera_MaxDistanceBetweenImages_mm);
            }
            if (!UserIOSettings.Metric)
            {
                return AuxMath.LimitValue(InchToMillimeter(valueEntered), 0.0, ImageAcquisitionSettings.TraversingCamera_MaxDistanceBetweenImages_mm);
            }
            return AuxMath.LimitValue(valueEntered, 0.0, ImageAcquisitionSettings.TraversingCamera_MaxDistanceBetweenImages_mm);
        }
        public static double MillimeterToInch(double lengthInMillimeter)
        {
            return lengthInMillimeter / 25.4;
        }
        /// <summary>
        /// One tooth is 3.175 mm, which is exactly 1/8 inch (25.4 / 8), matching the factor of 8 in
        /// the teeth/inch pair below.
        /// </summary>
        public static double MillimeterToTeeth(double lengthInMillimeter)
        {
            return lengthInMillimeter / 3.175;
        }
        public static double InchToMillimeter(double lengthInInch)
        {
            return lengthInInch * 25.4;
        }
        public static double TeethToMillimeter(double lengthInTeeth)
        {
            return lengthInTeeth * 3.175;
        }
        public static double TeethToInch(double lengthInTeeth)
        {
            return lengthInTeeth / 8.0;
        }
        public static double InchToTeeth(double lengthInInch)
        {
            return lengthInInch * 8.0;
        }
        /// <summary>
        /// Case-insensitive under the current culture, so "Abc" counts as taken when "abc" exists.
        /// The currently selected entry is included in the check.
        /// </summary>
        public static bool IsNameInUse(string aName)
        {
            return (from cylinder in CylinderSettings.ToArray()
                    select cylinder).Any(p => p.Name.Equals(aName, StringComparison.CurrentCultureIgnoreCase));
        }
        private void nqSelectCylinderWindow_Load(object sender, EventArgs e)
        {
            Refresh_touchScrollListBox_Cylinders();
            ConfigureControls();
        }
        /// <summary>
        /// The offset and real-length unit labels never show teeth, because those two boxes are
        /// always displayed in millimetres or inches. Only the unit button reflects the teeth flag.
        /// </summary>
        private void ConfigureControls()
        {
            bool metric = UserIOSettings.Metric;
            button_Delete.Enabled = (touchScrollListBox_Cylinders.SelectedIndex >= 0);
            butUnitSelect.Text = CylinderLengthInputUnitIsTeeth ? labelUnitTeeth.Text : (metric ? labelUnitMillimeter.Text : labelUnitInch.Text);
            label_uni2.Text = (metric ? labelUnitMillimeter.Text : labelUnitInch.Text);
            label_uni3.Text = label_uni2.Text;
        }
        /// <summary>
        /// Items are the setting objects themselves; their display text is later used as the name
        /// to look them up again.
        /// </summary>
        private void Refresh_touchScrollListBox_Cylinders()
        {
            touchScrollListBox_Cylinders.Items.Clear();
            touchScrollListBox_Cylinders.Items.AddRange(CylinderSettings.ToSortedArray());
        }
        /// <summary>
        /// Resolves the selection back to a settings entry by its display text. If nothing
        /// resolves, the fields and boxes are cleared and SelectedCylinder becomes null.
        /// </summary>
        private void touchScrollListBox_Cylinders_SelectedIndexChanged(object sender, EventArgs e)
        {
            nqCylinderSetting nqCylinderSetting = null;
            if (touchScrollListBox_Cylinders.SelectedItem != null)
            {
                nqCylinderSetting = CylinderSettings.ElementFromName(touchScrollListBox_Cylinders.SelectedItem.ToString());
            }
            if (nqCylinderSetting != null)
            {
                SelectedCylinder = nqCylinderSetting;
                userEnteredLength_mm = SelectedCylinder.UserEnteredLength_mm;
                SetUserEnteredLength(userEnteredLength_mm);
                lengthOffset_mm = SelectedCylinder.LengthOffset_mm;
                SetLengthText(textBox_LengthOffset, lengthOffset_mm);
                SetLengthText(textBox_RealLength, SelectedCylinder.RealLength_mm);
                CheckAddButtonEnabled();
            }
            else
            {
                SelectedCylinder = null;
                userEnteredLength_mm = 0.0;
                lengthOffset_mm = 0.0;
                textBox_UserEnteredLength.Text = string.Empty;
                textBox_LengthOffset.Text = string.Empty;
                textBox_RealLength.Text = string.Empty;
            }
            ConfigureControls();
        }
        /// <summary>
        /// In teeth mode the value is rounded to a whole tooth for display only. For example, 100
        /// mm shows as "31" (31.496 teeth), while the stored millimetres keep full precision.
        /// </summary>
        private void SetUserEnteredLength(double lengthInMillimeter)
        {
            if (CylinderLengthInputUnitIsTeeth)
            {
                textBox_UserEnteredLength.Text = MillimeterToTeeth(lengthInMillimeter).ToString(FormatTeeth);
                return;
            }
            SetLengthText(textBox_UserEnteredLength, lengthInMillimeter);
        }
        /// <summary>
        /// Ignores the teeth flag, and the inch value uses the three-decimal millimetre format.
        /// </summary>
        private void SetLengthText(TextBox textBox, double length)
        {
            textBox.Text = (UserIOSettings.Metric ? length.ToString(FormatMillimeter) : MillimeterToInch(length).ToString(FormatMillimeter));
        }
        /// <summary>
        /// Add is enabled in both cases. Without a selection, the edit boxes and Rename are
        /// disabled and greyed silver; with one, Rename and both input boxes are enabled and take
        /// the form's background colour.
        /// </summary>
        private void CheckAddButtonEnabled()
        {
            button_Add.Enabled = true;
            if (SelectedCylinder == null)
            {
                button_Rename.Enabled = false;
                bool enabled = false;
                textBox_LengthOffset.Enabled = (textBox_RealLength.Enabled = enabled);
                textBox_UserEnteredLength.Enabled = enabled;
                Color backColor = Color.Silver;
                textBox_LengthOffset.BackColor = (textBox_RealLength.BackColor = backColor);
                textBox_UserEnteredLength.BackColor = backColor;
                return;
            }
            button_Rename.Enabled = true;
            bool enabled2 = true;
            textBox_LengthOffset.Enabled = enabled2;
            textBox_UserEnteredLength.Enabled = enabled2;
            Color backColor2 = BackColor;
            textBox_LengthOffset.BackColor = (textBox_RealLength.BackColor = backColor2);
            textBox_UserEnteredLength.BackColor = backColor2;
        }
        /// <summary>
        /// After a keyboard entry, the shown text keeps the entered unit, and the length is
        /// converted to millimetres. The stored offset is then re-clamped to the range from -length
        /// to max - length, so length + offset stays within 0..max. For example, if the maximum
        /// were 1000, a length of 300 would limit the offset to -300..700. The offset is computed
        /// before the new length is stored, and both boxes are then redrawn from the entry.
        /// </summary>
        private void textBox_UserEnteredLength_Click(object sender, EventArgs e)
        {
            double? doubleFromNumericalKeyboard = null;
            if (SelectedCylinder != null)
            {
                doubleFromNumericalKeyboard = nqNumKeyboard.GetDoubleFromNumericalKeyboard("");
                if (doubleFromNumericalKeyboard.HasValue)
                {
                    textBox_UserEnteredLength.Text = doubleFromNumericalKeyboard.Value.ToString(UserEnteredLengthFormat);
                    userEnteredLength_mm = EnteredUserLengthToMillimeter(doubleFromNumericalKeyboard.Value);
                    CheckAddButtonEnabled();
                    double lengthOffset = AuxMath.LimitValue(SelectedCylinder.LengthOffset_mm, -userEnteredLength_mm, ImageAcquisitionSettings.TraversingCamera_MaxDistanceBetweenImages_mm - userEnteredLength_mm);
                    SelectedCylinder.UserEnteredLength_mm = userEnteredLength_mm;
                    SelectedCylinder.LengthOffset_mm = lengthOffset;
                    SetLengthText(textBox_RealLength, SelectedCylinder.RealLength_mm);
                    SetLengthText(textBox_LengthOffset, SelectedCylinder.LengthOffset_mm);
                }
            }
        }
        /// <summary>
        /// The keyboard value is read as millimetres or inches according to the metric setting,
        /// never as teeth. It is clamped against the local length so length + offset stays within
        /// 0..max; for example, 1 inch becomes 25.4 mm before clamping.
        /// </summary>
        private void textBox_LengthOffset_Click(object sender, EventArgs e)
        {
            double? doubleFromNumericalKeyboard = null;
            if (SelectedCylinder != null)
            {
                doubleFromNumericalKeyboard = nqNumKeyboard.GetDoubleFromNumericalKeyboard("");
                if (doubleFromNumericalKeyboard.HasValue)
                {
                    bool metric = UserIOSettings.Metric;
                    lengthOffset_mm = AuxMath.LimitValue(metric ? doubleFromNumericalKeyboard.Value : InchToMillimeter(doubleFromNumericalKeyboard.Value), -userEnteredLength_mm, ImageAcquisitionSettings.TraversingCamera_MaxDistanceBetweenImages_mm - userEnteredLength_mm);
                    SetLengthText(textBox_LengthOffset, lengthOffset_mm);
                    CheckAddButtonEnabled();
                    SelectedCylinder.LengthOffset_mm = lengthOffset_mm;
                    textBox_RealLength.Text = (metric ? SelectedCylinder.RealLength_mm.ToString(FormatMillimeter) : MillimeterToInch(SelectedCylinder.RealLength_mm).ToString(FormatMillimeter));
                }
            }
        }
        /// <summary>
        /// The add dialog gets the three unit labels and a callback, so a unit toggle made inside
        /// it also updates this window. A new entry always starts with a zero offset. After the
        /// list is rebuilt, the new entry is selected by name.
        /// </summary>
        private void button_Add_Click(object sender, EventArgs e)
        {
            double lengthOffset_mm = 0.0;
            nqAddCylinderWindow nqAddCylinderWindow = new nqAddCylinderWindow(labelUnitMillimeter.Text, labelUnitInch.Text, labelUnitTeeth.Text, new Action(OnCylinderLengthUnitChanged));
            if (WindowHelper.ShowModal(nqAddCylinderWindow) != DialogResult.OK)
            {
                return;
            }
            nqCylinderSetting nqCylinderSetting = new nqCylinderSetting();
            nqCylinderSetting.Name = nqAddCylinderWindow.UserEnteredName;
            nqCylinderSetting.UserEnteredLength_mm = nqAddCylinderWindow.UserEnteredLength_mm;
            nqCylinderSetting.LengthOffset_mm = lengthOffset_mm;
            CylinderSettings.Add(nqCylinderSetting);
            Refresh_touchScrollListBox_Cylinders();
            touchScrollListBox_Cylinders.SelectedIndex = CylinderIndexFromName(nqCylinderSetting.Name);
        }
        /// <summary>
        /// Uses an exact, case-sensitive match on the displayed text. It returns -1 when nothing
        /// matches, which leaves the list without a selection.
        /// </summary>
        private int CylinderIndexFromName(string name)
        {
            int result = -1;
            foreach (object obj in touchScrollListBox_Cylinders.Items)
            {
                if (name == obj.ToString())
                {
                    return touchScrollListBox_Cylinders.Items.IndexOf(obj);
                }
            }
            return result;
        }
        /// <summary>
        /// Runs while the add dialog is open, after the shared teeth flag has already changed. It
        /// reconverts the length text and relabels the unit button.
        /// </summary>
        private void OnCylinderLengthUnitChanged()
        {
            ToggleUserEnteredLength();
            ConfigureControls();
        }
        /// <summary>
        /// The selection handler is called directly after the list is rebuilt, so SelectedCylinder,
        /// the local fields and the boxes match the refreshed list.
        /// </summary>
        private void button_Delete_Click(object sender, EventArgs e)
        {
            if (touchScrollListBox_Cylinders.SelectedIndex >= 0)
            {
                CylinderSettings.RemoveByName(touchScrollListBox_Cylinders.SelectedItem.ToString());
            }
            Refresh_touchScrollListBox_Cylinders();
            touchScrollListBox_Cylinders_SelectedIndexChanged(null, null);
            CheckAddButtonEnabled();
        }
        /// <summary>
        /// Cancel needs no handler because the form's CancelButton and that button's DialogResult
        /// are set in the layout code.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            base.Close();
        }
        /// <summary>
        /// The flag is flipped first, because both following calls read it. The length is
        /// reconverted from the stored millimetres rather than parsed from the text, so repeated
        /// toggling does not pile up rounding.
        /// </summary>
        private void butUnitSelect_Click(object sender, EventArgs e)
        {
            CylinderLengthInputUnitIsTeeth = !CylinderLengthInputUnitIsTeeth;
            ConfigureControls();
            ToggleUserEnteredLength();
        }
        /// <summary>
        /// Empty text means no entry is selected, so there is nothing to convert.
        /// </summary>
        private void ToggleUserEnteredLength()
        {
            if (string.IsNullOrEmpty(textBox_UserEnteredLength.Text))
            {
                return;
            }
            textBox_UserEnteredLength.Text = (CylinderLengthInputUnitIsTeeth ? MillimeterToTeeth(userEnteredLength_mm).ToString(FormatTeeth) : (UserIOSettings.Metric ? userEnteredLength_mm.ToString(FormatMillimeter) : MillimeterToInch(userEnteredLength_mm).ToString(FormatMillimeter)));
        }
        /// <summary>
        /// A null name means the keyboard was dismissed. A name already used by any entry, compared
        /// case-insensitively, is rejected and disables Add until the next CheckAddButtonEnabled
        /// call; this also rejects a change that alters only the letter case of the selected
        /// entry's own name. Otherwise the name is set and the list is repainted so the new text
        /// shows.
        /// </summary>
        private void button_Rename_Click(object sender, EventArgs e)
        {
            string name = null;
            if (SelectedCylinder != null)
            {
                name = nqTextKeyboard.GetStringFromTextKeyboard(null, null, (Action<string>)null, AdditionalKeys.None);
                if (name != null)
                {
                    if (IsNameInUse(name))
                    {
                        nqMessageBox.Show("A cylinder with this name already exists.", nqMessageBox.nqMessageBoxButton.OK, true);
                        button_Add.Enabled = false;
                    }
                    else
                    {
                        CheckAddButtonEnabled();
                        SelectedCylinder.Name = name;
                        ((Control)touchScrollListBox_Cylinders).Refresh();
                    }
                }
            }
            ConfigureControls();
        }
        /// <summary>
        /// Each of these lookups casts with as, so it yields null when the registry holds an object
        /// of another type under that key.
        /// </summary>
        private static IImageAcquisitionSettings ImageAcquisitionSettings
        {
            get
            {
                return JalbeNix.ServiceRegistry.ServiceExtensions.Settings[SettingsType.ImageAcquisition] as IImageAcquisitionSettings;
            }
        }
        private static IUserIOSettings UserIOSettings
        {
            get
            {
                return JalbeNix.ServiceRegistry.ServiceExtensions.Settings[SettingsType.UserIO] as IUserIOSettings;
            }
        }
        private static IUserInterface EagleViewSettings
        {
            get
            {
                return JalbeNix.ServiceRegistry.ServiceExtensions.Settings[SettingsType.EagleViewUserInterface] as IUserInterface;
            }
        }
        private static CylindersSettings CylinderSettings
        {
            get
            {
                return JalbeNix.ServiceRegistry.ServiceExtensions.Settings[SettingsType.Cylinders] as CylindersSettings;
            }
        }
        /// <summary>
        /// Standard form disposal; the components container is only disposed when disposing managed
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds and lays out the controls. The three length boxes are read-only, so values can
        /// only come from the click handlers' keyboards. The Load handler hooked here fills the
        /// list and sets the unit labels before the form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(nqSelectCylinderWindow));
            textBox_UserEnteredLength = new TextBox();
            label_UserEnteredLength = new Label();
            labelUnitMillimeter = new Label();
            label_LengthOffset = new Label();
            textBox_LengthOffset = new TextBox();
            label_uni2 = new Label();
            label_Real = new Label();
            textBox_RealLength = new TextBox();
            label_uni3 = new Label();
            touchScrollListBox_Cylinders = new nqCustomListBox();
            butUnitSelect = new Button();
            labelUnitTeeth = new Label();
            labelUnitInch = new Label();
            button_Cancel = new Button();
            button_Rename = new Button();
            button_Delete = new Button();
            button_Add = new Button();
            button_OK = new Button();
            SuspendLayout();
            resources.ApplyResources(textBox_UserEnteredLength, "textBox_UserEnteredLength");
            textBox_UserEnteredLength.BackColor = Color.White;
            textBox_UserEnteredLength.BorderStyle = BorderStyle.FixedSingle;
            textBox_UserEnteredLength.Cursor = Cursors.Hand;
            textBox_UserEnteredLength.Name = "textBox_UserEnteredLength";
            textBox_UserEnteredLength.ReadOnly = true;
            textBox_UserEnteredLength.Click += new EventHandler(textBox_UserEnteredLength_Click);
            resources.ApplyResources(label_UserEnteredLength, "label_UserEnteredLength");
            label_UserEnteredLength.BackColor = Color.Transparent;
            label_UserEnteredLength.ForeColor = Color.FromArgb(36, 109, 183);
            label_UserEnteredLength.Name = "label_UserEnteredLength";
            resources.ApplyResources(labelUnitMillimeter, "labelUnitMillimeter");
            labelUnitMillimeter.ForeColor = Color.FromArgb(90, 90, 90);
            labelUnitMillimeter.Name = "labelUnitMillimeter";
            resources.ApplyResources(label_LengthOffset, "label_LengthOffset");
            label_LengthOffset.BackColor = Color.Transparent;
            label_LengthOffset.ForeColor = Color.FromArgb(36, 109, 183);
            label_LengthOffset.Name = "label_LengthOffset";
            resources.ApplyResources(textBox_LengthOffset, "textBox_LengthOffset");
            textBox_LengthOffset.BackColor = Color.White;
            textBox_LengthOffset.BorderStyle = BorderStyle.FixedSingle;
            textBox_LengthOffset.Cursor = Cursors.Hand;
            textBox_LengthOffset.Name = "textBox_LengthOffset";
            textBox_LengthOffset.ReadOnly = true;
            textBox_LengthOffset.Click += new EventHandler(textBox_LengthOffset_Click);
            resources.ApplyResources(label_uni2, "label_uni2");
            label_uni2.ForeColor = Color.FromArgb(90, 90, 90);
            label_uni2.Name = "label_uni2";
            resources.ApplyResources(label_Real, "label_Real");
            label_Real.BackColor = Color.Transparent;
            label_Real.ForeColor = Color.FromArgb(36, 109, 183);
            label_Real.Name = "label_Real";
            resources.ApplyResources(textBox_RealLength, "textBox_RealLength");
            textBox_RealLength.BackColor = Color.White;
            textBox_RealLength.BorderStyle = BorderStyle.FixedSingle;
            textBox_RealLength.Cursor = Cursors.Hand;
            textBox_RealLength.Name = "textBox_RealLength";
            textBox_RealLength.ReadOnly = true;
            resources.ApplyResources(label_uni3, "label_uni3");
            label_uni3.ForeColor = Color.FromArgb(90, 90, 90);
            label_uni3.Name = "label_uni3";
            resources.ApplyResources(touchScrollListBox_Cylinders, "touchScrollListBox_Cylinders");
            touchScrollListBox_Cylinders.BorderStyle = BorderStyle.FixedSingle;
            touchScrollListBox_Cylinders.FormattingEnabled = true;
            touchScrollListBox_Cylinders.HorizontalExtent = 0;
            touchScrollListBox_Cylinders.IntegralHeight = true;
            touchScrollListBox_Cylinders.ItemHeight = 13;
            touchScrollListBox_Cylinders.Name = "touchScrollListBox_Cylinders";
            touchScrollListBox_Cylinders.SelectedIndex = -1;
            touchScrollListBox_Cylinders.SelectedItem = null;
            touchScrollListBox_Cylinders.TopIndex = 0;
            touchScrollListBox_Cylinders.SelectedIndexChanged += new EventHandler(touchScrollListBox_Cylinders_SelectedIndexChanged);
            resources.ApplyResources(butUnitSelect, "butUnitSelect");
            butUnitSelect.BackColor = Color.Transparent;
            butUnitSelect.Cursor = Cursors.Hand;
            butUnitSelect.FlatAppearance.BorderSize = 0;
            butUnitSelect.ForeColor = Color.FromArgb(90, 90, 90);
            butUnitSelect.Name = "butUnitSelect";
            butUnitSelect.UseVisualStyleBackColor = false;
            butUnitSelect.Click += new EventHandler(butUnitSelect_Click);
            resources.ApplyResources(labelUnitTeeth, "labelUnitTeeth");
            labelUnitTeeth.ForeColor = Color.FromArgb(90, 90, 90);
            labelUnitTeeth.Name = "labelUnitTeeth";
            resources.ApplyResources(labelUnitInch, "labelUnitInch");
            labelUnitInch.ForeColor = Color.FromArgb(90, 90, 90);
            labelUnitInch.Name = "labelUnitInch";
            resources.ApplyResources(button_Cancel, "button_Cancel");
            button_Cancel.BackColor = Color.Transparent;
            button_Cancel.Cursor = Cursors.Hand;
            button_Cancel.DialogResult = DialogResult.Cancel;
            button_Cancel.FlatAppearance.BorderSize = 0;
            button_Cancel.Name = "button_Cancel";
            button_Cancel.UseVisualStyleBackColor = false;
            resources.ApplyResources(button_Rename, "button_Rename");
            button_Rename.BackColor = Color.Transparent;
            button_Rename.Cursor = Cursors.Hand;
            button_Rename.FlatAppearance.BorderSize = 0;
            button_Rename.Image = Properties.Resources.butRenameCylinder;
            button_Rename.Name = "button_Rename";
            button_Rename.UseVisualStyleBackColor = false;
            button_Rename.Click += new EventHandler(button_Rename_Click);
            resources.ApplyResources(button_Delete, "button_Delete");
            button_Delete.BackColor = Color.Transparent;
            button_Delete.Cursor = Cursors.Hand;
            button_Delete.FlatAppearance.BorderSize = 0;
            button_Delete.Image = Properties.Resources.butDeleteCylinder;
            button_Delete.Name = "button_Delete";
            button_Delete.UseVisualStyleBackColor = false;
            button_Delete.Click += new EventHandler(button_Delete_Click);
            resources.ApplyResources(button_Add, "button_Add");
            button_Add.BackColor = Color.Transparent;
            button_Add.Cursor = Cursors.Hand;
            button_Add.FlatAppearance.BorderSize = 0;
            button_Add.Image = Properties.Resources.butAddCylinder;
            button_Add.Name = "button_Add";
            button_Add.UseVisualStyleBackColor = false;
            button_Add.Click += new EventHandler(button_Add_Click);
            resources.ApplyResources(button_OK, "button_OK");
            button_OK.BackColor = Color.Transparent;
            button_OK.Cursor = Cursors.Hand;
            button_OK.FlatAppearance.BorderSize = 0;
            button_OK.Name = "button_OK";
            button_OK.UseVisualStyleBackColor = false;
            button_OK.Click += new EventHandler(button_OK_Click);
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = button_Cancel;
            ControlBox = false;
            Controls.Add(button_Rename);
            Controls.Add(labelUnitInch);
            Controls.Add(label_UserEnteredLength);
            Controls.Add(label_LengthOffset);
            Controls.Add(labelUnitTeeth);
            Controls.Add(butUnitSelect);
            Controls.Add(button_Delete);
            Controls.Add(button_Add);
            Controls.Add(label_uni3);
            Controls.Add(label_uni2);
            Controls.Add(labelUnitMillimeter);
            Controls.Add(textBox_RealLength);
            Controls.Add(textBox_LengthOffset);
            Controls.Add(textBox_UserEnteredLength);
            Controls.Add(label_Real);
            Controls.Add(button_Cancel);
            Controls.Add(button_OK);
            Controls.Add(touchScrollListBox_Cylinders);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Name = "nqSelectCylinderWindow";
            Load += new EventHandler(nqSelectCylinderWindow_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
