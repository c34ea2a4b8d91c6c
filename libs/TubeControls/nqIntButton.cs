using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// A button that shows a number, such as a lane's count.
    /// </summary>
    public class nqIntButton : Button
    {
        private int value;

        public int Value
        {
            get { return value; }
            set { this.value = value; Text = value.ToString(); }
        }
    }
}
