using System.Drawing;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Combo box of colour names (e.g. "Red", as Color.Name gives them): each entry shows a
    /// swatch of its colour before the name; Text is the selected name.
    /// </summary>
    public class nqColorComboBox : ComboBox
    {
        public nqColorComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                string name = GetItemText(Items[e.Index]);
                var swatch = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, e.Bounds.Height * 2, e.Bounds.Height - 4);
                using (var brush = new SolidBrush(Color.FromName(name)))
                {
                    e.Graphics.FillRectangle(brush, swatch);
                }
                e.Graphics.DrawRectangle(Pens.Black, swatch);
                var textBounds = Rectangle.FromLTRB(swatch.Right + 4, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);
                Color color = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : ForeColor;
                TextRenderer.DrawText(e.Graphics, name, e.Font, textBounds, color, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
