/*
 * A settings window that edits the measurement zone and reticle currently selected in its owning
 * nqMeasurementToolWindow: orientation, evaluation mode, processing method, tolerances, processing
 * area size, edge threshold and icon search parameters. Each numeric box raises ValueChanged. Its
 * handler clamps the value, returns it as accepted and passes it to UpdateData. UpdateData writes
 * every field into the selected zone and reticle, copies them to zones that share its ParentId,
 * and raises ZoneSettingsChangedAction only when something differed. UpdateControls fills the
 * controls from the zone. The Owner must be an nqMeasurementToolWindow before any value is loaded
 * or edited.
 */
using AuxiliaryFunctions;
using ImageUI;
using Brilato.Core.DistanceMonitoring;
using JalbeNix.ServiceRegistry;
using System;
using System.Linq;
using System.Windows.Forms;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeControls;

namespace TubeForms
{
	public class nqMeasurementZoneSettingsWindow : Form
	{
		/// <summary>
		/// Set once in the Shown handler and never cleared. Until then, orientation index changes
		/// made during setup do not rewrite the tolerances or store data.
		/// </summary>
		private bool formReady;

		private System.ComponentModel.IContainer components;

		internal Label labelMeasureDirection;

		private nqComboBox comboBoxOrientation;

		private Label labelPositiveTolerance;

		private Label labelNegativeTolerance;

		internal Label labelTolerances;

		private nqNumericTextBox textBoxNegativeTolerance;

		private nqNumericTextBox textBoxPositiveTolerance;

		private Label labelProcessingAreaWidth;

		private nqNumericTextBox textBoxProcessingAreaWidth;

		private Label labelProcessingAreaHeight;

		private nqNumericTextBox textBoxProcessingAreaHeight;

		internal Label labelProcessingArea;

		private Label labelReticleIndex;

		private nqComboBox comboBoxEvaluationMode;

		internal Label labelEvaluationMode;

		internal nqCheckBox nqCheckBox_AsDefault;

		private nqComboBox comboBoxProcessingMethod;

		internal Label labelProcessingMethod;

		private Label labelDistanceMonitoringEdgeThreshold;

		private nqNumericTextBox textBoxEdgeDetectionEdgeThreshold;

		private GroupBox groupBoxEdgeDetection;

		private GroupBox groupBoxIconDetection;

		private Label labelIconBasedSearchSizeX;

		private nqNumericTextBox textBoxIconBasedSearchSizeX;

		private Label labelIconBasedSearchSizeY;

		private nqNumericTextBox textBoxIconBasedSearchSizeY;

		private Label labelIconBasedMinQuality;

		private nqNumericTextBox textBoxIconBasedMinQuality;

		/// <summary>
		/// The settings objects are fetched once per window from the service registry. The as casts
		/// give null if the registry holds a different type.
		/// </summary>
		private IDistanceMonitoringSettings m_DistanceMonitoringConfiguration = ServiceExtensions.Settings[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings;

		private IHardwareSettings m_HardwareSettings = ServiceExtensions.Settings[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.Hardware] as IHardwareSettings;

		private MeasurementSettings m_MeasurementSettings = ServiceExtensions.Settings[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.MeasurementZones] as MeasurementSettings;

		/// <summary>
		/// Receives whether the width (true) or the height (false) changed, and the size after
		/// clamping by ChangeWidthOrHeight.
		/// </summary>
		public Action<bool, int> ProcessingAreaExtensionChangedAction { get; set; }

		/// <summary>
		/// Raised only from UpdateData, and only when the selected zone or reticle actually
		/// changed.
		/// </summary>
		public Action ZoneSettingsChangedAction { get; set; }

		/// <summary>
		/// The combo box index is cast straight to the enum, so the item order set in
		/// InitializeComponent must match the enum values.
		/// </summary>
		private MeasurementOrientation Orientation => (MeasurementOrientation)comboBoxOrientation.SelectedIndex;

		private GrayValueProfileEvaluationMode EvaluationMode => (GrayValueProfileEvaluationMode)comboBoxEvaluationMode.SelectedIndex;

		private DistanceMonitoringProcessingMethod ProcessingMethod => (DistanceMonitoringProcessingMethod)comboBoxProcessingMethod.SelectedIndex;

		/// <summary>
		/// These properties parse the current box text on every read. int.Parse and double.Parse
		/// throw if the text is empty or not a number.
		/// </summary>
		private int ProcessingAreaWidth => int.Parse(textBoxProcessingAreaWidth.Text);

		private int ProcessingAreaHeight => int.Parse(textBoxProcessingAreaHeight.Text);

		private double PositiveToleranceInMillimeter => double.Parse(textBoxPositiveTolerance.Text);

		private double NegativeToleranceInMillimeter => double.Parse(textBoxNegativeTolerance.Text);

		private int EdgeDetectionEdgeThreshold => int.Parse(textBoxEdgeDetectionEdgeThreshold.Text);

		private double IconDetectionSearchSizeXInMillimeter => double.Parse(textBoxIconBasedSearchSizeX.Text);

		private double IconDetectionSearchSizeYInMillimeter => double.Parse(textBoxIconBasedSearchSizeY.Text);

		/// <summary>
		/// The box shows a percentage and the zone stores a fraction, so 75 becomes 0.75.
		/// UpdateControls multiplies by 100 to convert back.
		/// </summary>
		private double IconMinimumRegistrationQuality => double.Parse(textBoxIconBasedMinQuality.Text) / 100.0;

		private int MinimumProcessingAreaWidth => 5;

		private int MinimumProcessingAreaHeight => 1;

		private int MaximumProcessingAreaWidth => m_DistanceMonitoringConfiguration.MaximumNumberOfPixelsPerProcessingLine;

		private int MaximumProcessingAreaHeight => m_DistanceMonitoringConfiguration.MaximumNumberOfProcessingLinesPerMeasurement;

		/// <summary>
		/// The tolerance limit is the area extent across the measuring direction times the camera
		/// resolution: width for vertical, height otherwise. A width of 200 with resolution 0.05
		/// gives 10.0.
		/// </summary>
		private double MaximumToleranceInMillimeter
		{
			get
			{
				if (Orientation == MeasurementOrientation.Vertical)
				{
					return (double)this.ProcessingAreaWidth * m_HardwareSettings.StripeCameraResolutionMM;
				}
				return (double)this.ProcessingAreaHeight * m_HardwareSettings.StripeCameraResolutionMM;
			}
		}

		public nqMeasurementZoneSettingsWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Negative coordinates leave the window where it is.
		/// </summary>
		public void SetLocationFromCursor(System.Drawing.Point cursorPosition)
		{
			if (cursorPosition.X >= 0 && cursorPosition.Y >= 0)
			{
				WindowControl.SetWindowLocationFromCursorPosition(this, cursorPosition, 100);
			}
		}

		public void SetOrientationComboBoxEnabledState(bool enabled)
		{
			comboBoxOrientation.Enabled = enabled;
		}

		/// <summary>
		/// Both group boxes share one position, and UpdateControls shows at most one of them.
		/// </summary>
		private void nqMeasurementZoneSettingsWindow_Load(object sender, EventArgs e)
		{
			groupBoxIconDetection.Location = groupBoxEdgeDetection.Location;
		}

		/// <summary>
		/// Limits the magnitude to MaximumToleranceInMillimeter, then forces the requested sign.
		/// With a maximum of 10, -12 gives -10, and 3 with needPositive false gives -3.
		/// </summary>
		private double GetValidTolerance(double desiredValue, bool needPositive)
		{
			double tolerance = desiredValue;
			if (Math.Abs(desiredValue) > this.MaximumToleranceInMillimeter)
			{
				tolerance = ((desiredValue < 0.0) ? (0.0 - this.MaximumToleranceInMillimeter) : this.MaximumToleranceInMillimeter);
			}
			if (!needPositive)
			{
				return 0.0 - Math.Abs(tolerance);
			}
			return Math.Abs(tolerance);
		}

		/// <summary>
		/// The clamped value is returned as accepted and also passed to UpdateData explicitly,
		/// instead of leaving UpdateData to parse it from the box text.
		/// </summary>
		private void textBoxNegativeTolerance_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = GetValidTolerance((double)value, needPositive: false);
			UpdateData(negativeTolerance: (double)acceptedValue);
		}

		private void textBoxPositiveTolerance_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = GetValidTolerance((double)value, needPositive: true);
			UpdateData(positiveTolerance: (double)acceptedValue);
		}

		private void textBoxProcessingAreaWidth_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = ChangeWidthOrHeight(isWidth: true, (int)value);
			// The positional nulls select the slot: the third parameter of UpdateData is the
			// processing area width, and the fourth is the height.
			UpdateData(null, null, (int)acceptedValue);
		}

		private void textBoxProcessingAreaHeight_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = ChangeWidthOrHeight(isWidth: false, (int)value);
			UpdateData(null, null, null, (int)acceptedValue);
		}

		private void textBoxEdgeDetectionEdgeThreshold_ValueChanged(object sender, object value, out object acceptedValue)
		{
			// No clamping here; the box is configured with limits 0 and 255 in
			// InitializeComponent.
			acceptedValue = (int)value;
			UpdateData(null, null, null, null, (int)acceptedValue);
		}

		private void textBoxIconBasedSearchSizeX_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = (double)value;
			UpdateData(null, null, null, null, null, (double)acceptedValue);
		}

		private void textBoxIconBasedSearchSizeY_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = (double)value;
			UpdateData(null, null, null, null, null, null, (double)acceptedValue);
		}

		private void textBoxIconBasedMinQuality_ValueChanged(object sender, object value, out object acceptedValue)
		{
			// Values are kept within 0 to 100 and stored as a fraction, so 85 becomes 0.85 and 120
			// becomes 1.0.
			acceptedValue = Math.Max(0.0, Math.Min(100.0, (double)value));
			UpdateData(null, null, null, null, null, null, null, (double)acceptedValue / 100.0);
		}

		private int ChangeWidthOrHeight(bool isWidth, int desiredValue)
		{
			// Needs an owning nqMeasurementToolWindow whose DrawingContext is a
			// DrawingContextForms with an image loaded.
			System.Drawing.Bitmap image = ((DrawingContextForms)(Owner as nqMeasurementToolWindow).DrawingContext).Image;
			int imageExtent = (isWidth ? image.Width : image.Height);
			// The lower bound is 5 for width and 1 for height. The upper bound is the smaller of
			// the image extent and the configured maximum. For example, a desired width of 5000
			// with a 2048-pixel image and a configured maximum of 4096 gives 2048.
			int acceptedExtent = AuxMath.LimitValue(desiredValue, isWidth ? MinimumProcessingAreaWidth : MinimumProcessingAreaHeight, Math.Min(imageExtent, isWidth ? MaximumProcessingAreaWidth : MaximumProcessingAreaHeight));
			ProcessingAreaExtensionChangedAction?.Invoke(isWidth, acceptedExtent);
			// The area size sets the tolerance limit, so both tolerance fields are re-clamped
			// after every width or height change. Writing these texts can raise their ValueChanged
			// handlers, which call UpdateData again.
			// The box still shows the old size here, so the limit is computed from the accepted one.
			int areaExtent = ((Orientation == MeasurementOrientation.Vertical) == isWidth) ? acceptedExtent : (isWidth ? ProcessingAreaHeight : ProcessingAreaWidth);
			// Vertical orientation, a width changed to 100 and resolution 0.1 give a limit of 10.
			// Tolerance texts of -12 and 8 then become -10 and 8, formatted with four decimals.
			double maxTolerance = (double)areaExtent * m_HardwareSettings.StripeCameraResolutionMM;
			textBoxNegativeTolerance.Text = (0.0 - Math.Min(Math.Abs(double.Parse(textBoxNegativeTolerance.Text)), maxTolerance)).ToString("N4");
			textBoxPositiveTolerance.Text = Math.Min(Math.Abs(double.Parse(textBoxPositiveTolerance.Text)), maxTolerance).ToString("N4");
			return acceptedExtent;
		}

		/// <summary>
		/// A new orientation changes which area extent bounds the tolerances, so both are
		/// re-clamped by GetValidTolerance against the new orientation before UpdateData stores
		/// everything.
		/// </summary>
		private void ComboBoxOrientation_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (formReady)
			{
				textBoxNegativeTolerance.Text = GetValidTolerance(double.Parse(textBoxNegativeTolerance.Text), needPositive: false).ToString("N4");
				textBoxPositiveTolerance.Text = GetValidTolerance(double.Parse(textBoxPositiveTolerance.Text), needPositive: true).ToString("N4");
				UpdateData();
			}
		}

		private void nqMeasurementZoneSettingsWindow_Shown(object sender, EventArgs e)
		{
			formReady = true;
		}

		/// <summary>
		/// BeginSetup when the window is hidden is paired with EndSetup when it is shown again.
		/// Unchecking AsDefault on show has no effect on stored defaults, because its handler only
		/// acts when the box is checked.
		/// </summary>
		private void nqMeasurementZoneSettingsWindow_VisibleChanged(object sender, EventArgs e)
		{
			if (base.Visible)
			{
				comboBoxOrientation.EndSetup();
				nqCheckBox_AsDefault.Checked = false;
				UpdateControls();
			}
			else
			{
				comboBoxOrientation.BeginSetup();
			}
		}

		private nqMeasurementToolWindow.ReticleInfo SelectedReticle => (Owner as nqMeasurementToolWindow).SelectedReticle;

		/// <summary>
		/// Returns the first zone in the owner's ZoneData whose Id matches the selected reticle's
		/// ZoneId. Returns null when no reticle is selected or no zone matches.
		/// </summary>
		private MeasurementData SelectedZone
		{
			get
			{
				if (SelectedReticle != null)
				{
					return (from x in (Owner as nqMeasurementToolWindow).ZoneData
						where x.Id == SelectedReticle.ZoneId
						select x).FirstOrDefault();
				}
				return null;
			}
		}

		/// <summary>
		/// Zones with ParentId below 1 stand alone. Otherwise every zone with the same ParentId, md
		/// included, receives md's zone values, and each of their reticles receives this reticle's
		/// area size. UpdateZoneData's result is discarded here, so changes to sibling zones do not
		/// affect the change notification.
		/// </summary>
		private void EqualizeMultiZoneSettings(MeasurementData md, ReticleData reticle)
		{
			if (md.ParentId < 1)
			{
				return;
			}
			foreach (MeasurementData item in (from x in (Owner as nqMeasurementToolWindow).ZoneData
				where x.ParentId == md.ParentId
				select x).ToList())
			{
				UpdateZoneData(item, md.Orientation, md.EvaluationMode, md.ProcessingMethod, md.NegativeToleranceInMillimeter, md.PositiveToleranceInMillimeter, md.EdgeThreshold, md.IconBasedRegistrationHorizontalSearchSizeInMillimeter, md.IconBasedRegistrationVerticalSearchSizeInMillimeter, md.IconBasedMinimumRegistrationQualityPercentage);
				foreach (ReticleData reticle2 in item.Reticles)
				{
					reticle2.ProcessingAreaWidth = reticle.ProcessingAreaWidth;
					reticle2.ProcessingAreaHeight = reticle.ProcessingAreaHeight;
				}
			}
		}

		/// <summary>
		/// Loads the controls from the selected zone and the reticle with the selected ReticleId.
		/// First throws if that reticle is missing from the zone. It does nothing when no zone is
		/// selected.
		/// </summary>
		public void UpdateControls()
		{
			MeasurementData selectedZone = SelectedZone;
			if (selectedZone == null)
			{
				return;
			}
			ReticleData reticleData = selectedZone.Reticles.Where((ReticleData x) => x.Id == SelectedReticle.ReticleId).First();
			textBoxProcessingAreaWidth.Text = reticleData.ProcessingAreaWidth.ToString();
			textBoxProcessingAreaHeight.Text = reticleData.ProcessingAreaHeight.ToString();
			textBoxNegativeTolerance.Text = selectedZone.NegativeToleranceInMillimeter.ToString();
			textBoxPositiveTolerance.Text = selectedZone.PositiveToleranceInMillimeter.ToString();
			textBoxEdgeDetectionEdgeThreshold.Text = selectedZone.EdgeThreshold.ToString();
			textBoxIconBasedSearchSizeX.Text = selectedZone.IconBasedRegistrationHorizontalSearchSizeInMillimeter.ToString();
			textBoxIconBasedSearchSizeY.Text = selectedZone.IconBasedRegistrationVerticalSearchSizeInMillimeter.ToString();
			// The stored fraction goes back to a percentage, so 0.85 is shown as 85.
			textBoxIconBasedMinQuality.Text = (selectedZone.IconBasedMinimumRegistrationQualityPercentage * 100.0).ToString();
			VisualHelper.SetIndexProgrammatically(comboBoxOrientation, ComboBoxOrientation_SelectedIndexChanged, (int)selectedZone.Orientation);
			VisualHelper.SetIndexProgrammatically(comboBoxEvaluationMode, comboBoxEvaluationMode_SelectedIndexChanged, (int)selectedZone.EvaluationMode);
			VisualHelper.SetIndexProgrammatically(comboBoxProcessingMethod, comboBoxProcessingMethod_SelectedIndexChanged, (int)selectedZone.ProcessingMethod);
			// Only the group box matching the processing method is shown; for any other method
			// both stay hidden.
			groupBoxIconDetection.Visible = selectedZone.ProcessingMethod == DistanceMonitoringProcessingMethod.IconBasedRegistration;
			groupBoxEdgeDetection.Visible = selectedZone.ProcessingMethod == DistanceMonitoringProcessingMethod.EdgeDetection;
		}

		/// <summary>
		/// Any argument left null is read from the matching control, while orientation, mode and
		/// method always come from the combo boxes. The zone is written first, then the reticle,
		/// then the sibling zones. After any change the AsDefault box is cleared, so saving as
		/// default needs a new check.
		/// </summary>
		private void UpdateData(double? negativeTolerance = null, double? positiveTolerance = null, int? processingAreaWidth = null, int? processingAreaHeight = null, int? edgeThreshold = null, double? iconDetectionSearchSizeX = null, double? iconDetectionSearchSizeY = null, double? iconMinimumRegistrationQuality = null)
		{
			MeasurementData selectedZone = SelectedZone;
			if (selectedZone != null)
			{
				bool flag = UpdateZoneData(selectedZone, Orientation, EvaluationMode, ProcessingMethod, negativeTolerance ?? NegativeToleranceInMillimeter, positiveTolerance ?? PositiveToleranceInMillimeter, edgeThreshold ?? EdgeDetectionEdgeThreshold, iconDetectionSearchSizeX ?? IconDetectionSearchSizeXInMillimeter, iconDetectionSearchSizeY ?? IconDetectionSearchSizeYInMillimeter, iconMinimumRegistrationQuality ?? IconMinimumRegistrationQuality);
				ReticleData reticle = selectedZone.Reticles.Where((ReticleData x) => x.Id == SelectedReticle.ReticleId).First();
				// The compound assignment always runs UpdateReticleData, even when the zone update
				// already reported a change.
				flag |= UpdateReticleData(reticle, processingAreaWidth ?? ProcessingAreaWidth, processingAreaHeight ?? ProcessingAreaHeight);
				EqualizeMultiZoneSettings(selectedZone, reticle);
				if (flag)
				{
					ZoneSettingsChangedAction?.Invoke();
					nqCheckBox_AsDefault.Checked = false;
				}
			}
		}

		/// <summary>
		/// Compares each value before overwriting it and returns true if either dimension differed.
		/// </summary>
		private bool UpdateReticleData(ReticleData reticle, int processingAreaWidth, int processingAreaHeight)
		{
			bool result = reticle.ProcessingAreaWidth != processingAreaWidth;
			reticle.ProcessingAreaWidth = processingAreaWidth;
			result |= reticle.ProcessingAreaHeight != processingAreaHeight;
			reticle.ProcessingAreaHeight = processingAreaHeight;
			return result;
		}

		/// <summary>
		/// Same compare-then-write pattern for all nine zone fields. Doubles are compared exactly,
		/// so any difference in value counts as a change.
		/// </summary>
		private bool UpdateZoneData(MeasurementData md, MeasurementOrientation orientation, GrayValueProfileEvaluationMode evaluationMode, DistanceMonitoringProcessingMethod processingMethod, double negativeToleranceInMillimeter, double positiveToleranceInMillimeter, int edgeThreshold, double iconDetectionSearchSizeXInMillimeter, double iconDetectionSearchSizeYInMillimeter, double iconMinimumRegistrationQualityPercentage)
		{
			bool result = md.Orientation != orientation;
			md.Orientation = orientation;
			result |= md.EvaluationMode != evaluationMode;
			md.EvaluationMode = evaluationMode;
			result |= md.ProcessingMethod != processingMethod;
			md.ProcessingMethod = processingMethod;
			result |= md.NegativeToleranceInMillimeter != negativeToleranceInMillimeter;
			md.NegativeToleranceInMillimeter = negativeToleranceInMillimeter;
			result |= md.PositiveToleranceInMillimeter != positiveToleranceInMillimeter;
			md.PositiveToleranceInMillimeter = positiveToleranceInMillimeter;
			result |= md.EdgeThreshold != edgeThreshold;
			md.EdgeThreshold = edgeThreshold;
			result |= md.IconBasedRegistrationHorizontalSearchSizeInMillimeter != iconDetectionSearchSizeXInMillimeter;
			md.IconBasedRegistrationHorizontalSearchSizeInMillimeter = iconDetectionSearchSizeXInMillimeter;
			result |= md.IconBasedRegistrationVerticalSearchSizeInMillimeter != iconDetectionSearchSizeYInMillimeter;
			md.IconBasedRegistrationVerticalSearchSizeInMillimeter = iconDetectionSearchSizeYInMillimeter;
			result |= md.IconBasedMinimumRegistrationQualityPercentage != iconMinimumRegistrationQualityPercentage;
			md.IconBasedMinimumRegistrationQualityPercentage = iconMinimumRegistrationQualityPercentage;
			return result;
		}

		private void comboBoxEvaluationMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateData();
		}

		/// <summary>
		/// Checking the box copies the current control values into the default zone, with quality
		/// as a fraction. It also copies the area size into the initial processing area settings.
		/// Unchecking changes nothing.
		/// </summary>
		private void nqCheckBox_AsDefault_CheckedChanged(object sender, EventArgs e)
		{
			if (nqCheckBox_AsDefault.Checked)
			{
				MeasurementData defaultZone = m_MeasurementSettings.DefaultZone;
				defaultZone.EvaluationMode = EvaluationMode;
				defaultZone.Orientation = Orientation;
				defaultZone.ProcessingMethod = ProcessingMethod;
				defaultZone.PositiveToleranceInMillimeter = PositiveToleranceInMillimeter;
				defaultZone.NegativeToleranceInMillimeter = NegativeToleranceInMillimeter;
				defaultZone.EdgeThreshold = EdgeDetectionEdgeThreshold;
				defaultZone.IconBasedRegistrationHorizontalSearchSizeInMillimeter = IconDetectionSearchSizeXInMillimeter;
				defaultZone.IconBasedRegistrationVerticalSearchSizeInMillimeter = IconDetectionSearchSizeYInMillimeter;
				defaultZone.IconBasedMinimumRegistrationQualityPercentage = IconMinimumRegistrationQuality;
				m_DistanceMonitoringConfiguration.InitialProcessingAreaWidth = ProcessingAreaWidth;
				m_DistanceMonitoringConfiguration.InitialProcessingAreaHeight = ProcessingAreaHeight;
			}
		}

		/// <summary>
		/// Stores the new method first, then reloads the controls so the group box for that method
		/// becomes visible.
		/// </summary>
		private void comboBoxProcessingMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateData();
			UpdateControls();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and loads texts and layout from resources. All numeric boxes are
		/// read-only, so values change only through their ValueChanged handlers. The box limits are
		/// 0 to 255 for the edge threshold, 0 to 100 for quality and 0 to 1000 for search sizes.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqMeasurementZoneSettingsWindow));
			this.labelMeasureDirection = new Label();
			this.comboBoxOrientation = new nqComboBox();
			this.labelPositiveTolerance = new Label();
			this.labelNegativeTolerance = new Label();
			this.labelTolerances = new Label();
			this.textBoxNegativeTolerance = new nqNumericTextBox();
			this.textBoxPositiveTolerance = new nqNumericTextBox();
			this.labelProcessingAreaWidth = new Label();
			this.textBoxProcessingAreaWidth = new nqNumericTextBox();
			this.labelProcessingAreaHeight = new Label();
			this.textBoxProcessingAreaHeight = new nqNumericTextBox();
			this.labelProcessingArea = new Label();
			this.labelReticleIndex = new Label();
			this.comboBoxEvaluationMode = new nqComboBox();
			this.labelEvaluationMode = new Label();
			this.comboBoxProcessingMethod = new nqComboBox();
			this.labelProcessingMethod = new Label();
			this.labelDistanceMonitoringEdgeThreshold = new Label();
			this.textBoxEdgeDetectionEdgeThreshold = new nqNumericTextBox();
			this.groupBoxEdgeDetection = new GroupBox();
			this.groupBoxIconDetection = new GroupBox();
			this.labelIconBasedMinQuality = new Label();
			this.textBoxIconBasedMinQuality = new nqNumericTextBox();
			this.labelIconBasedSearchSizeY = new Label();
			this.textBoxIconBasedSearchSizeY = new nqNumericTextBox();
			this.labelIconBasedSearchSizeX = new Label();
			this.textBoxIconBasedSearchSizeX = new nqNumericTextBox();
			this.nqCheckBox_AsDefault = new nqCheckBox();
			this.groupBoxEdgeDetection.SuspendLayout();
			this.groupBoxIconDetection.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelMeasureDirection
			// 
			resources.ApplyResources(this.labelMeasureDirection, "labelMeasureDirection");
			this.labelMeasureDirection.BackColor = System.Drawing.Color.Transparent;
			this.labelMeasureDirection.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.labelMeasureDirection.Name = "labelMeasureDirection";
			// 
			// comboBoxOrientation
			// 
			resources.ApplyResources(this.comboBoxOrientation, "comboBoxOrientation");
			this.comboBoxOrientation.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxOrientation.FormattingEnabled = true;
			this.comboBoxOrientation.Items.AddRange(new object[] {
				resources.GetString("comboBoxOrientation.Items"),
				resources.GetString("comboBoxOrientation.Items1")});
			this.comboBoxOrientation.Name = "comboBoxOrientation";
			this.comboBoxOrientation.SelectedIndexChanged += new EventHandler(this.ComboBoxOrientation_SelectedIndexChanged);
			// 
			// labelPositiveTolerance
			// 
			resources.ApplyResources(this.labelPositiveTolerance, "labelPositiveTolerance");
			this.labelPositiveTolerance.ForeColor = System.Drawing.Color.Black;
			this.labelPositiveTolerance.Name = "labelPositiveTolerance";
			// 
			// labelNegativeTolerance
			// 
			resources.ApplyResources(this.labelNegativeTolerance, "labelNegativeTolerance");
			this.labelNegativeTolerance.ForeColor = System.Drawing.Color.Black;
			this.labelNegativeTolerance.Name = "labelNegativeTolerance";
			// 
			// labelTolerances
			// 
			resources.ApplyResources(this.labelTolerances, "labelTolerances");
			this.labelTolerances.BackColor = System.Drawing.Color.Transparent;
			this.labelTolerances.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.labelTolerances.Name = "labelTolerances";
			// 
			// textBoxNegativeTolerance
			// 
			resources.ApplyResources(this.textBoxNegativeTolerance, "textBoxNegativeTolerance");
			this.textBoxNegativeTolerance.BackColor = System.Drawing.Color.White;
			this.textBoxNegativeTolerance.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxNegativeTolerance.Cursor = Cursors.Hand;
			this.textBoxNegativeTolerance.FloatingPointFormat = "0.0000";
			this.textBoxNegativeTolerance.MaximumValue = "0";
			this.textBoxNegativeTolerance.MinimumValue = "0";
			this.textBoxNegativeTolerance.Name = "textBoxNegativeTolerance";
			this.textBoxNegativeTolerance.ReadOnly = true;
			this.textBoxNegativeTolerance.ValueType = nqValueType.Double;
			this.textBoxNegativeTolerance.ValueChanged += new ValueEventHandler(this.textBoxNegativeTolerance_ValueChanged);
			// 
			// textBoxPositiveTolerance
			// 
			resources.ApplyResources(this.textBoxPositiveTolerance, "textBoxPositiveTolerance");
			this.textBoxPositiveTolerance.BackColor = System.Drawing.Color.White;
			this.textBoxPositiveTolerance.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxPositiveTolerance.Cursor = Cursors.Hand;
			this.textBoxPositiveTolerance.FloatingPointFormat = "0.0000";
			this.textBoxPositiveTolerance.MaximumValue = "0";
			this.textBoxPositiveTolerance.MinimumValue = "0";
			this.textBoxPositiveTolerance.Name = "textBoxPositiveTolerance";
			this.textBoxPositiveTolerance.ReadOnly = true;
			this.textBoxPositiveTolerance.ValueType = nqValueType.Double;
			this.textBoxPositiveTolerance.ValueChanged += new ValueEventHandler(this.textBoxPositiveTolerance_ValueChanged);
			// 
			// labelProcessingAreaWidth
			// 
			resources.ApplyResources(this.labelProcessingAreaWidth, "labelProcessingAreaWidth");
			this.labelProcessingAreaWidth.ForeColor = System.Drawing.Color.Black;
			this.labelProcessingAreaWidth.Name = "labelProcessingAreaWidth";
			// 
			// textBoxProcessingAreaWidth
			// 
			resources.ApplyResources(this.textBoxProcessingAreaWidth, "textBoxProcessingAreaWidth");
			this.textBoxProcessingAreaWidth.BackColor = System.Drawing.Color.White;
			this.textBoxProcessingAreaWidth.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxProcessingAreaWidth.Cursor = Cursors.Hand;
			this.textBoxProcessingAreaWidth.FloatingPointFormat = "0.0000";
			this.textBoxProcessingAreaWidth.MaximumValue = "0";
			this.textBoxProcessingAreaWidth.MinimumValue = "0";
			this.textBoxProcessingAreaWidth.Name = "textBoxProcessingAreaWidth";
			this.textBoxProcessingAreaWidth.ReadOnly = true;
			this.textBoxProcessingAreaWidth.ValueChanged += new ValueEventHandler(this.textBoxProcessingAreaWidth_ValueChanged);
			// 
			// labelProcessingAreaHeight
			// 
			resources.ApplyResources(this.labelProcessingAreaHeight, "labelProcessingAreaHeight");
			this.labelProcessingAreaHeight.ForeColor = System.Drawing.Color.Black;
			this.labelProcessingAreaHeight.Name = "labelProcessingAreaHeight";
			// 
			// textBoxProcessingAreaHeight
			// 
			resources.ApplyResources(this.textBoxProcessingAreaHeight, "textBoxProcessingAreaHeight");
			this.textBoxProcessingAreaHeight.BackColor = System.Drawing.Color.White;
			this.textBoxProcessingAreaHeight.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxProcessingAreaHeight.Cursor = Cursors.Hand;
			this.textBoxProcessingAreaHeight.FloatingPointFormat = "0.0000";
			this.textBoxProcessingAreaHeight.MaximumValue = "0";
			this.textBoxProcessingAreaHeight.MinimumValue = "0";
			this.textBoxProcessingAreaHeight.Name = "textBoxProcessingAreaHeight";
			this.textBoxProcessingAreaHeight.ReadOnly = true;
			this.textBoxProcessingAreaHeight.ValueChanged += new ValueEventHandler(this.textBoxProcessingAreaHeight_ValueChanged);
			// 
			// labelProcessingArea
			// 
			resources.ApplyResources(this.labelProcessingArea, "labelProcessingArea");
			this.labelProcessingArea.BackColor = System.Drawing.Color.Transparent;
			this.labelProcessingArea.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.labelProcessingArea.Name = "labelProcessingArea";
			// 
			// labelReticleIndex
			// 
			resources.ApplyResources(this.labelReticleIndex, "labelReticleIndex");
			this.labelReticleIndex.BorderStyle = BorderStyle.Fixed3D;
			this.labelReticleIndex.Name = "labelReticleIndex";
			// 
			// comboBoxEvaluationMode
			// 
			resources.ApplyResources(this.comboBoxEvaluationMode, "comboBoxEvaluationMode");
			this.comboBoxEvaluationMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxEvaluationMode.FormattingEnabled = true;
			this.comboBoxEvaluationMode.Items.AddRange(new object[] {
				resources.GetString("comboBoxEvaluationMode.Items"),
				resources.GetString("comboBoxEvaluationMode.Items1"),
				resources.GetString("comboBoxEvaluationMode.Items2"),
				resources.GetString("comboBoxEvaluationMode.Items3")});
			this.comboBoxEvaluationMode.Name = "comboBoxEvaluationMode";
			this.comboBoxEvaluationMode.SelectedIndexChanged += new EventHandler(this.comboBoxEvaluationMode_SelectedIndexChanged);
			// 
			// labelEvaluationMode
			// 
			resources.ApplyResources(this.labelEvaluationMode, "labelEvaluationMode");
			this.labelEvaluationMode.BackColor = System.Drawing.Color.Transparent;
			this.labelEvaluationMode.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.labelEvaluationMode.Name = "labelEvaluationMode";
			// 
			// comboBoxProcessingMethod
			// 
			resources.ApplyResources(this.comboBoxProcessingMethod, "comboBoxProcessingMethod");
			this.comboBoxProcessingMethod.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxProcessingMethod.FormattingEnabled = true;
			this.comboBoxProcessingMethod.Items.AddRange(new object[] {
				resources.GetString("comboBoxProcessingMethod.Items"),
				resources.GetString("comboBoxProcessingMethod.Items1")});
			this.comboBoxProcessingMethod.Name = "comboBoxProcessingMethod";
			this.comboBoxProcessingMethod.SelectedIndexChanged += new EventHandler(this.comboBoxProcessingMethod_SelectedIndexChanged);
			// 
			// labelProcessingMethod
			// 
			resources.ApplyResources(this.labelProcessingMethod, "labelProcessingMethod");
			this.labelProcessingMethod.BackColor = System.Drawing.Color.Transparent;
			this.labelProcessingMethod.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.labelProcessingMethod.Name = "labelProcessingMethod";
			// 
			// labelDistanceMonitoringEdgeThreshold
			// 
			resources.ApplyResources(this.labelDistanceMonitoringEdgeThreshold, "labelDistanceMonitoringEdgeThreshold");
			this.labelDistanceMonitoringEdgeThreshold.ForeColor = System.Drawing.Color.Black;
			this.labelDistanceMonitoringEdgeThreshold.Name = "labelDistanceMonitoringEdgeThreshold";
			// 
			// textBoxEdgeDetectionEdgeThreshold
			// 
			resources.ApplyResources(this.textBoxEdgeDetectionEdgeThreshold, "textBoxEdgeDetectionEdgeThreshold");
			this.textBoxEdgeDetectionEdgeThreshold.BackColor = System.Drawing.Color.White;
			this.textBoxEdgeDetectionEdgeThreshold.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxEdgeDetectionEdgeThreshold.Cursor = Cursors.Hand;
			this.textBoxEdgeDetectionEdgeThreshold.FloatingPointFormat = "0.000";
			this.textBoxEdgeDetectionEdgeThreshold.MaximumValue = "255";
			this.textBoxEdgeDetectionEdgeThreshold.MinimumValue = "0";
			this.textBoxEdgeDetectionEdgeThreshold.Name = "textBoxEdgeDetectionEdgeThreshold";
			this.textBoxEdgeDetectionEdgeThreshold.ReadOnly = true;
			this.textBoxEdgeDetectionEdgeThreshold.ValueChanged += new ValueEventHandler(this.textBoxEdgeDetectionEdgeThreshold_ValueChanged);
			// 
			// groupBoxEdgeDetection
			// 
			resources.ApplyResources(this.groupBoxEdgeDetection, "groupBoxEdgeDetection");
			this.groupBoxEdgeDetection.Controls.Add(this.labelDistanceMonitoringEdgeThreshold);
			this.groupBoxEdgeDetection.Controls.Add(this.textBoxEdgeDetectionEdgeThreshold);
			this.groupBoxEdgeDetection.Controls.Add(this.comboBoxEvaluationMode);
			this.groupBoxEdgeDetection.Controls.Add(this.labelEvaluationMode);
			this.groupBoxEdgeDetection.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.groupBoxEdgeDetection.Name = "groupBoxEdgeDetection";
			this.groupBoxEdgeDetection.TabStop = false;
			// 
			// groupBoxIconDetection
			// 
			resources.ApplyResources(this.groupBoxIconDetection, "groupBoxIconDetection");
			this.groupBoxIconDetection.Controls.Add(this.labelIconBasedMinQuality);
			this.groupBoxIconDetection.Controls.Add(this.textBoxIconBasedMinQuality);
			this.groupBoxIconDetection.Controls.Add(this.labelIconBasedSearchSizeY);
			this.groupBoxIconDetection.Controls.Add(this.textBoxIconBasedSearchSizeY);
			this.groupBoxIconDetection.Controls.Add(this.labelIconBasedSearchSizeX);
			this.groupBoxIconDetection.Controls.Add(this.textBoxIconBasedSearchSizeX);
			this.groupBoxIconDetection.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.groupBoxIconDetection.Name = "groupBoxIconDetection";
			this.groupBoxIconDetection.TabStop = false;
			// 
			// labelIconBasedMinQuality
			// 
			resources.ApplyResources(this.labelIconBasedMinQuality, "labelIconBasedMinQuality");
			this.labelIconBasedMinQuality.ForeColor = System.Drawing.Color.Black;
			this.labelIconBasedMinQuality.Name = "labelIconBasedMinQuality";
			// 
			// textBoxIconBasedMinQuality
			// 
			resources.ApplyResources(this.textBoxIconBasedMinQuality, "textBoxIconBasedMinQuality");
			this.textBoxIconBasedMinQuality.BackColor = System.Drawing.Color.White;
			this.textBoxIconBasedMinQuality.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxIconBasedMinQuality.Cursor = Cursors.Hand;
			this.textBoxIconBasedMinQuality.FloatingPointFormat = "0.0";
			this.textBoxIconBasedMinQuality.MaximumValue = "100";
			this.textBoxIconBasedMinQuality.MinimumValue = "0";
			this.textBoxIconBasedMinQuality.Name = "textBoxIconBasedMinQuality";
			this.textBoxIconBasedMinQuality.ReadOnly = true;
			this.textBoxIconBasedMinQuality.ValueType = nqValueType.Double;
			this.textBoxIconBasedMinQuality.ValueChanged += new ValueEventHandler(this.textBoxIconBasedMinQuality_ValueChanged);
			// 
			// labelIconBasedSearchSizeY
			// 
			resources.ApplyResources(this.labelIconBasedSearchSizeY, "labelIconBasedSearchSizeY");
			this.labelIconBasedSearchSizeY.ForeColor = System.Drawing.Color.Black;
			this.labelIconBasedSearchSizeY.Name = "labelIconBasedSearchSizeY";
			// 
			// textBoxIconBasedSearchSizeY
			// 
			resources.ApplyResources(this.textBoxIconBasedSearchSizeY, "textBoxIconBasedSearchSizeY");
			this.textBoxIconBasedSearchSizeY.BackColor = System.Drawing.Color.White;
			this.textBoxIconBasedSearchSizeY.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxIconBasedSearchSizeY.Cursor = Cursors.Hand;
			this.textBoxIconBasedSearchSizeY.FloatingPointFormat = "0.0";
			this.textBoxIconBasedSearchSizeY.MaximumValue = "1000";
			this.textBoxIconBasedSearchSizeY.MinimumValue = "0";
			this.textBoxIconBasedSearchSizeY.Name = "textBoxIconBasedSearchSizeY";
			this.textBoxIconBasedSearchSizeY.ReadOnly = true;
			this.textBoxIconBasedSearchSizeY.ValueType = nqValueType.Double;
			this.textBoxIconBasedSearchSizeY.ValueChanged += new ValueEventHandler(this.textBoxIconBasedSearchSizeY_ValueChanged);
			// 
			// labelIconBasedSearchSizeX
			// 
			resources.ApplyResources(this.labelIconBasedSearchSizeX, "labelIconBasedSearchSizeX");
			this.labelIconBasedSearchSizeX.ForeColor = System.Drawing.Color.Black;
			this.labelIconBasedSearchSizeX.Name = "labelIconBasedSearchSizeX";
			// 
			// textBoxIconBasedSearchSizeX
			// 
			resources.ApplyResources(this.textBoxIconBasedSearchSizeX, "textBoxIconBasedSearchSizeX");
			this.textBoxIconBasedSearchSizeX.BackColor = System.Drawing.Color.White;
			this.textBoxIconBasedSearchSizeX.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxIconBasedSearchSizeX.Cursor = Cursors.Hand;
			this.textBoxIconBasedSearchSizeX.FloatingPointFormat = "0.0";
			this.textBoxIconBasedSearchSizeX.MaximumValue = "1000";
			this.textBoxIconBasedSearchSizeX.MinimumValue = "0";
			this.textBoxIconBasedSearchSizeX.Name = "textBoxIconBasedSearchSizeX";
			this.textBoxIconBasedSearchSizeX.ReadOnly = true;
			this.textBoxIconBasedSearchSizeX.ValueType = nqValueType.Double;
			this.textBoxIconBasedSearchSizeX.ValueChanged += new ValueEventHandler(this.textBoxIconBasedSearchSizeX_ValueChanged);
			// 
			// nqCheckBox_AsDefault
			// 
			resources.ApplyResources(this.nqCheckBox_AsDefault, "nqCheckBox_AsDefault");
			this.nqCheckBox_AsDefault.BackColor = System.Drawing.Color.White;
			this.nqCheckBox_AsDefault.Cursor = Cursors.Hand;
			this.nqCheckBox_AsDefault.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
			this.nqCheckBox_AsDefault.Name = "nqCheckBox_AsDefault";
			this.nqCheckBox_AsDefault.TabStop = false;
			this.nqCheckBox_AsDefault.UseVisualStyleBackColor = false;
			this.nqCheckBox_AsDefault.CheckedChanged += new EventHandler(this.nqCheckBox_AsDefault_CheckedChanged);
			// 
			// nqMeasurementZoneSettingsWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ControlBox = false;
			this.Controls.Add(this.textBoxPositiveTolerance);
			this.Controls.Add(this.groupBoxIconDetection);
			this.Controls.Add(this.comboBoxProcessingMethod);
			this.Controls.Add(this.labelProcessingMethod);
			this.Controls.Add(this.nqCheckBox_AsDefault);
			this.Controls.Add(this.labelReticleIndex);
			this.Controls.Add(this.labelPositiveTolerance);
			this.Controls.Add(this.labelNegativeTolerance);
			this.Controls.Add(this.labelTolerances);
			this.Controls.Add(this.textBoxNegativeTolerance);
			this.Controls.Add(this.labelProcessingAreaWidth);
			this.Controls.Add(this.textBoxProcessingAreaWidth);
			this.Controls.Add(this.labelProcessingAreaHeight);
			this.Controls.Add(this.textBoxProcessingAreaHeight);
			this.Controls.Add(this.labelProcessingArea);
			this.Controls.Add(this.comboBoxOrientation);
			this.Controls.Add(this.labelMeasureDirection);
			this.Controls.Add(this.groupBoxEdgeDetection);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "nqMeasurementZoneSettingsWindow";
			this.TopMost = true;
			this.Load += new EventHandler(this.nqMeasurementZoneSettingsWindow_Load);
			this.Shown += new EventHandler(this.nqMeasurementZoneSettingsWindow_Shown);
			this.VisibleChanged += new EventHandler(this.nqMeasurementZoneSettingsWindow_VisibleChanged);
			this.groupBoxEdgeDetection.ResumeLayout(false);
			this.groupBoxEdgeDetection.PerformLayout();
			this.groupBoxIconDetection.ResumeLayout(false);
			this.groupBoxIconDetection.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
