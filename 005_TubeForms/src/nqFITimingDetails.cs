/*
 * Hides the read-only min, average and max timing panel when its close button is clicked.
 */
namespace TubeForms
{
    public partial class nqFITimingDetails : System.Windows.Forms.UserControl
    {
        private void btnHide_Click(object sender, System.EventArgs e)
        {
            // Hiding only makes the control invisible, so it stays in its parent and keeps its
            // values.
            this.Hide();
        }
    }
}
