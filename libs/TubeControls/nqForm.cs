using System;
using System.Drawing;
using System.Windows.Forms;

// The windows of part 005 derive from it as TubeForms.nqForm, so it stands in their namespace.
namespace TubeForms
{
    /// <summary>
    /// Base of the program's tool windows: an OK button (btnOkClose) at the bottom right and a
    /// Cancel button (btnCancelClose) shown on request; either sets DialogResult and closes the
    /// window. A window whose CanClose() is false has neither button and refuses to be closed by
    /// the user (it is hidden by the program instead).
    /// </summary>
    public class nqForm : Form
    {
        /// <summary>
        /// Accepts and closes (DialogResult.OK).
        /// </summary>
        protected Button btnOkClose;

        /// <summary>
        /// Cancels and closes (DialogResult.Cancel); hidden unless a window shows it.
        /// </summary>
        protected Button btnCancelClose;

        public nqForm()
        {
            ClientSize = new Size(400, 300);
            btnOkClose = NewButton("OK", DialogResult.OK, 306);
            btnCancelClose = NewButton("Cancel", DialogResult.Cancel, 210);
            btnCancelClose.Visible = false;
        }

        /// <summary>
        /// Shows only the Cancel button, in the OK button's place.
        /// </summary>
        protected void ShowCancelButtonOnly()
        {
            btnOkClose.Visible = false;
            btnCancelClose.Location = btnOkClose.Location;
            btnCancelClose.Visible = true;
        }

        /// <summary>
        /// False keeps the user from closing the window. True unless a window says otherwise.
        /// </summary>
        protected virtual bool CanClose()
        {
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!CanClose())
                btnOkClose.Visible = btnCancelClose.Visible = false;
            PlaceButtons();
            base.OnLoad(e);
        }

        /// <summary>
        /// Puts OK 10 pixels inside the bottom right corner of the client area and Cancel where it
        /// stands beside OK. A window's own client size (from its resources) is set while its
        /// layout is suspended, which Mono's anchoring does not follow.
        /// </summary>
        private void PlaceButtons()
        {
            Size cancelOffset = new Size(btnCancelClose.Left - btnOkClose.Left, btnCancelClose.Top - btnOkClose.Top);
            btnOkClose.Location = new Point(ClientSize.Width - btnOkClose.Width - 10, ClientSize.Height - btnOkClose.Height - 10);
            btnCancelClose.Location = btnOkClose.Location + cancelOffset;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && !CanClose())
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        private Button NewButton(string text, DialogResult result, int left)
        {
            var button = new Button
            {
                Text = text,
                Bounds = new Rectangle(left, 256, 84, 34),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };
            button.Click += (s, e) =>
            {
                DialogResult = result;
                if (!Modal)
                    Close();
            };
            Controls.Add(button);
            return button;
        }
    }
}
