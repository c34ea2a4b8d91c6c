/*
 * A single tool window that starts or stops the ticket archiver. The archiver is looked up in the
 * service registry on every use. ConfigureControls reads IsRunning once and sets the label and the
 * enabled state of both buttons from it. It runs on load and after each button click, so the
 * window shows the archiver's state only as of those moments. The static instance is reused until
 * it is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace TubeForms
{
    /// <summary>
    /// Manual control of the roll ticket archiver (the registered ITicketArchiver): shows whether
    /// it runs and starts or stops it. Without an archiver both buttons stay disabled.
    /// </summary>
    public class ArchiverManagementWindow : Form
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Closing a form that was shown with Show disposes it, which is why ShowArchiverManager
        /// creates a new window once IsDisposed is true.
        /// </summary>
        private static ArchiverManagementWindow s_Window;

        private System.ComponentModel.IContainer components;
        private Label label_State;
        private Button button_Start;
        private Button button_Stop;
        private Button button_Close;

        public ArchiverManagementWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the one archiver window, made anew after it was closed, in front of the others.
        /// </summary>
        public static void ShowArchiverManager()
        {
            if (s_Window == null || s_Window.IsDisposed)
            {
                s_Window = new ArchiverManagementWindow();
            }
            s_Window.Show();
            s_Window.BringToFront();
        }

        /// <summary>
        /// Null when no registry exists or when the registered service is not an ITicketArchiver.
        /// </summary>
        private static ITicketArchiver Archiver => ServiceExtensions.Services?[ServiceType.TicketArchiver] as ITicketArchiver;

        private void ConfigureControls()
        {
            ITicketArchiver archiver = Archiver;
            if (archiver == null)
            {
                label_State.Text = "No archiver";
                button_Start.Enabled = button_Stop.Enabled = false;
                return;
            }
            // Reading IsRunning only once keeps the label and both buttons consistent with each
            // other.
            bool running = archiver.IsRunning;
            label_State.Text = running ? "The archiver runs." : "The archiver is stopped.";
            button_Start.Enabled = !running;
            button_Stop.Enabled = running;
        }

        private void ArchiverManagementWindow_Load(object sender, EventArgs e)
        {
            ConfigureControls();
        }

        private void button_Start_Click(object sender, EventArgs e)
        {
            try
            {
                Archiver?.Start();
                log.Info("Archiver started by hand");
            }
            catch (InvalidOperationException ex)
            {
                // The archiver has not found its services yet.
                log.Warn(ex, "Archiver could not be started");
            }
            // The refresh runs whether the start succeeded or hit an InvalidOperationException;
            // any other exception propagates and skips it.
            ConfigureControls();
        }

        private void button_Stop_Click(object sender, EventArgs e)
        {
            try
            {
                Archiver?.Stop();
                log.Info("Archiver stopped by hand");
            }
            catch (InvalidOperationException ex)
            {
                log.Warn(ex, "Archiver could not be stopped");
            }
            ConfigureControls();
        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            // Closing disposes this instance; the next ShowArchiverManager call builds a fresh
            // one.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Load handler wired here sets the label and button states before the window is first
        /// shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_State = new Label();
            this.button_Start = new Button();
            this.button_Stop = new Button();
            this.button_Close = new Button();
            this.SuspendLayout();
            // 
            // label_State
            // 
            this.label_State.Location = new Point(12, 12);
            this.label_State.Name = "label_State";
            this.label_State.Size = new Size(336, 32);
            this.label_State.TabIndex = 0;
            // 
            // button_Start
            // 
            this.button_Start.Location = new Point(12, 52);
            this.button_Start.Name = "button_Start";
            this.button_Start.Size = new Size(108, 48);
            this.button_Start.TabIndex = 1;
            this.button_Start.Text = "Start";
            this.button_Start.Click += new EventHandler(this.button_Start_Click);
            // 
            // button_Stop
            // 
            this.button_Stop.Location = new Point(126, 52);
            this.button_Stop.Name = "button_Stop";
            this.button_Stop.Size = new Size(108, 48);
            this.button_Stop.TabIndex = 2;
            this.button_Stop.Text = "Stop";
            this.button_Stop.Click += new EventHandler(this.button_Stop_Click);
            // 
            // button_Close
            // 
            this.button_Close.Location = new Point(240, 52);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new Size(108, 48);
            this.button_Close.TabIndex = 3;
            this.button_Close.Text = "Close";
            this.button_Close.Click += new EventHandler(this.button_Close_Click);
            // 
            // ArchiverManagementWindow
            // 
            this.ClientSize = new Size(360, 112);
            this.Controls.Add(this.label_State);
            this.Controls.Add(this.button_Start);
            this.Controls.Add(this.button_Stop);
            this.Controls.Add(this.button_Close);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ArchiverManagementWindow";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Archiver";
            this.Load += new EventHandler(this.ArchiverManagementWindow_Load);
            this.ResumeLayout(false);
        }
    }
}
