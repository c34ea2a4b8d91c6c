/*
 * Shows a job name and roll number for a PDF report and lets both be changed through on-screen
 * keyboards before confirmation. The public constructor fills both values, taking the roll number
 * from the roll counter service. A new job name is also stored as the report settings'
 * LastReportName. OK and Cancel first defer to the OK and Cancel delegates when they are set,
 * which then own closing. Otherwise Cancel closes the form, and OK closes it only after an
 * operator selection dialog returns OK.
 */
using System;
using System.Windows.Forms;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry;
using TubeContracts;
using TubeResources;
using TubeControls;

namespace TubeForms
{
    public partial class nqCreateReportWindow : Form
    {
        public String JobNameForReport;
        public int RollNumber;
        public FormAction Cancel;
        public FormAction OK;

        /// <summary>
        /// Looked up once when the form is constructed, unlike the service properties below, which
        /// are fetched on every access.
        /// </summary>
        private IPdfReportSettings m_PdfReportSettings = ServiceExtensions.Settings[SettingsType.PdfReport] as IPdfReportSettings;

        /// <summary>
        /// Leaves the job name null and the roll number at zero, since only InitializeComponent
        /// runs.
        /// </summary>
        protected nqCreateReportWindow()
        {
            InitializeComponent();
        }

        #region Services and settings

        private IRollCounterReadService m_RollCounter { get { return ServiceExtensions.Services[ServiceType.RollCounterRead] as IRollCounterReadService; } }
        private IPdfReportService m_PdfReport         { get { return ServiceExtensions.Services[ServiceType.PdfReports] as IPdfReportService; } }
        #endregion

        public nqCreateReportWindow(String aJobNameForReport)
        {
            InitializeComponent();
            JobNameForReport = aJobNameForReport;
            // Which roll number comes back depends on the report service's UseCurrentRoll setting.
            RollNumber = m_RollCounter.GetRollNumber(m_PdfReport.UseCurrentRoll);
            this.textbox_JobName.Text = JobNameForReport;
            this.textBox_RollNumber.Text = RollNumber.ToString();
        }

        private void nqCreateReportWindow_Load(object sender, EventArgs e)
        {
            this.textbox_JobName.Text = JobNameForReport;
            this.textBox_RollNumber.Text = RollNumber.ToString();
            this.TopMost = true;
        }

        private void textbox_JobName_Click(object sender, EventArgs e)
        {
            // The keyboard opens prefilled with the current job name; a null result means it was
            // dismissed.
            string customJobName = nqTextKeyboard.GetStringFromTextKeyboard(JobNameForReport);
            if (customJobName != null)
            {
                JobNameForReport         = customJobName;
                textbox_JobName.Text     = customJobName;
                m_PdfReportSettings.LastReportName = customJobName;
            }
        }

        private void textBox_RollNumber_Click(object sender, EventArgs e)
        {
            int? newRollNumber = nqNumKeyboard.GetIntFromNumericalKeyboard(null);
            if (newRollNumber != null)
            {
                RollNumber = (int)newRollNumber;
                textBox_RollNumber.Text = RollNumber.ToString();
            }
        }
        
        private void button_OK_Click(object sender, EventArgs e)
        {
            if (OK != null)
            {
                // With a handler set, the form does not close itself; the handler receives the
                // owner and this form.
                OK(this.Owner, this);
            }
            else if (WindowHelper.ShowModal(new nqSelectOperatorWindow()) == DialogResult.OK)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            if (Cancel != null)
            {
                Cancel(this.Owner, this);
            }
            else
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }
    }
}
