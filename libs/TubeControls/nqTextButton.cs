using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Button that shows its caption (the program's other buttons mostly show images).
    /// </summary>
    public class nqTextButton : Button
    {
    }
}
