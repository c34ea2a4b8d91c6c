/*
 * A topmost tool window for the roll counter's stop and display options. It writes each option
 * straight into the shared roll-counter and PDF-report settings objects as the user changes it. On
 * load, the checkboxes are filled through VisualHelper.SetCheckProgrammatically, so their handlers
 * do not write the same values straight back. The length, reset and report choices turn on license
 * features and the roll-map mode. Roll reset and report creation are not done here: they are
 * handed to the owner through ResetEvent and CreateAndShowPdfReportEvent.
 */
using System;
using System.Windows.Forms;
using Brilato.Core;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeResources;
using TubeWpfControls.Utilities;

namespace TubeForms
{
    public partial class nqTotalCountWindow : Form
    {
        /// <summary>
        /// Set by the owner; the window calls it with stateChangeRequested false and
        /// askForConfirmation true, and reads the returned bool to decide whether to re-enable
        /// itself.
        /// </summary>
        public delegate bool ResetEventDelegate(bool stateChangeRequested, bool askForConfirmation);
        public ResetEventDelegate ResetEvent;
        /// <summary>
        /// Starts with an empty handler, so button_CreateReport_Click can raise it without a null
        /// check even when nobody has subscribed.
        /// </summary>
        public event Action CreateAndShowPdfReportEvent = () => { };
        /// <summary>
        /// Both settings objects are looked up once, when the form is constructed, and are then
        /// changed in place by the handlers below.
        /// </summary>
        private IRollCounterSettings m_RollCounterSettings = ServiceExtensions.Settings[SettingsType.RollCounter] as IRollCounterSettings;
        private IPdfReportSettings m_PdfReportSettings = ServiceExtensions.Settings[SettingsType.PdfReporter] as IPdfReportSettings;
        private bool m_IsRollMap;
        /// <summary>
        /// Looked up in the service registry again on every access.
        /// </summary>
        private static ILicenseService s_licenseService => ServiceExtensions.Services[ServiceType.LicenseService] as ILicenseService;

        /// <summary>
        /// Pass true when the window is opened from the roll map; only the reset button's
        /// visibility depends on it.
        /// </summary>
        public nqTotalCountWindow(bool isRollmap = false)
        {
            InitializeComponent();
            m_IsRollMap = isRollmap;
        }

        //load settings
        private void nqTotalCountWindow_Load(object sender, EventArgs e)
        {
            TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_EnableStopOnRepeat, nqCheckBox_EnableStopOnRepeat_CheckedChanged, m_RollCounterSettings.TotalRepeatCountStopEnabled);
            TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_StopOnGoodCount, nqCheckBox_StopOnGoodCount_CheckedChanged, m_RollCounterSettings.GoodCountStopEnabled);
            TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_UseLabelCountInsteadOfRepeatCount, nqCheckBox_UseLabelCountInsteadOfRepeatCount_CheckedChanged, m_RollCounterSettings.ShowImages);
            nqCheckBox_AskToCreateAndShowPdfReport.Visible = s_licenseService.IsLicenseFeatureEnabled(Licenses.PDF_Reporting);
            TubeControls.VisualHelper.SetCheckProgrammatically(nqCheckBox_AskToCreateAndShowPdfReport, nqCheckBox_AskToCreateAndShowPdfReport_CheckedChanged, m_PdfReportSettings.AskToCreateAfterReset);
            nqNumericTextBox_FinalCount.SetText(m_RollCounterSettings.TotalRepeatCountStop);
            // Assigned directly rather than through SetCheckProgrammatically, so when the value
            // changes, cbShowLength_CheckedChanged runs and sets the enabled state of the stop
            // options.
            cbShowLength.Checked = m_RollCounterSettings.ShowLength;
            button_CreateReport.Visible = s_licenseService.IsLicenseFeatureEnabled(Licenses.PDF_Reporting);

            bool repeatOut = s_licenseService.IsLicenseFeatureEnabled(Licenses.Repeat_Out);
            bool rewindLabel = s_licenseService.IsLicenseFeatureEnabled(Licenses.Rewind_Label);
            bool rewinder = s_licenseService.IsQLinkRewinder();
            // For example, with Repeat_Out licensed on a non-rewinder, showResetButton is true; if
            // RunDynamicRollMap is also on and m_IsRollMap is true, every term on the next line is
            // false and the button is hidden.
            bool showResetButton = (repeatOut || rewindLabel) && !rewinder;
            // roll reset button is ALWAYS visible, except for repeat out or rewind/label systems when run roll map is true and roll map is displayed
            butReset.Visible = !showResetButton || !tsProductionData.Instance.RunDynamicRollMap || tsProductionData.Instance.RunDynamicRollMap && !m_IsRollMap;

            this.TopMost = true;
        }

        private void butReset_Click(object sender, EventArgs e)
        {
            // With no reset handler attached, the click does nothing.
            if (ResetEvent != null)
            {
                IService service;
                if (ServiceExtensions.Services.TryGet(ServiceType.QLINK_COMMUNICATION_SERVICE, out service))
                {
                    IQLinkRewinder qLinkRewinder = service as IQLinkRewinder;
                    // While a synced rewinder is present, the reset is refused with a message and
                    // the form stays enabled.
                    if (qLinkRewinder != null && qLinkRewinder.Synced)
                    {
                        var dialogWindow = new InteractionWindow(UserMessages.ROLL_RESET_FORBIDDEN, TubeContracts.Enums.InteractionWindowStatus.Exclamation);
                        dialogWindow.ShowDialog();
                        return;
                    }
                }

                // The form is disabled while the owner resets, and stays disabled if the handler
                // returns true.
                this.Enabled = false;
                if (!ResetEvent(false, true))
                {
                    this.Enabled = true;
                }
            }
        }

        private void butRetMain_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void nqCheckBox_EnableStopOnRepeat_CheckedChanged(object sender, EventArgs e)
        {
            // Stop-on-repeat and stop-on-good-count exclude each other; unchecking the other box
            // runs its own handler, which writes its false setting. Both may still be off.
            if (nqCheckBox_EnableStopOnRepeat.Checked)
            {
                nqCheckBox_StopOnGoodCount.Checked = false;
            }

            m_RollCounterSettings.TotalRepeatCountStopEnabled = nqCheckBox_EnableStopOnRepeat.Checked;
        }

        private void nqCheckBox_StopOnGoodCount_CheckedChanged(object sender, EventArgs e)
        {
            if (nqCheckBox_StopOnGoodCount.Checked)
            {
                nqCheckBox_EnableStopOnRepeat.Checked = false;
            }

            m_RollCounterSettings.GoodCountStopEnabled = nqCheckBox_StopOnGoodCount.Checked;
        }

        private void nqCheckBox_UseLabelCountInsteadOfRepeatCount_CheckedChanged(object sender, EventArgs e)
        {
            m_RollCounterSettings.ShowImages = nqCheckBox_UseLabelCountInsteadOfRepeatCount.Checked;
        }

        private void cbShowLength_CheckedChanged(object sender, EventArgs e)
        {
            m_RollCounterSettings.ShowLength = cbShowLength.Checked;

            // Showing length turns off editing of every stop option and the final count;
            // unchecking it enables them all again.
            nqCheckBox_EnableStopOnRepeat.Enabled = nqNumericTextBox_FinalCount.Enabled = !cbShowLength.Checked;

            nqCheckBox_StopOnGoodCount.Enabled = nqCheckBox_UseLabelCountInsteadOfRepeatCount.Enabled = nqCheckBox_EnableStopOnRepeat.Enabled;
        }

        private void nqCheckBox_AskToCreateAndShowPdfReport_CheckedChanged(object sender, EventArgs e)
        {
            m_PdfReportSettings.AskToCreateAfterReset = nqCheckBox_AskToCreateAndShowPdfReport.Checked;
        }

        private void button_CreateReport_Click(object sender, EventArgs e)
        {
            CreateAndShowPdfReportEvent();
            Close();
        }

        private void nqNumericTextBox_FinalCount_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The control's value is cast straight to int, and the stored value is handed back as
            // the accepted value.
            m_RollCounterSettings.TotalRepeatCountStop = (int)value;

            acceptedValue = m_RollCounterSettings.TotalRepeatCountStop;
        }

        private void nqTotalCountWindow_Activated(object sender, EventArgs e)
        {
            // CanFocus is false while the form is disabled during a reset, so in that state it is
            // pushed behind other windows rather than kept in front.
            if (!CanFocus)
            {
                SendToBack();
            }
        }
    }
}
