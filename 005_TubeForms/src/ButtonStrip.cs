/*
 * Turns a panel of buttons into a selector that expands upward. The lowest button is the status
 * button and shows the current choice; the other buttons are choices, visible only while the panel
 * is expanded. The constructor finds the arrow picture boxes and buttons among the panel's
 * children, selects the named default, wires the handlers, computes the collapsed height and
 * starts collapsed. Collapse and Expand change the panel height while keeping its bottom at a
 * fixed distance from the form's bottom. Disabled choices get a grayscale copy of their background
 * image as their Image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;


namespace TubeForms
{
    public class ButtonStrip
    {
        private Form parentForm;

        private List<Button> buttons = new List<Button>();
        private Button statusButton;
        private PictureBox pbArrowUp;
        private PictureBox pbArrowDown;
        private Panel panel;
        private int panelHeightExpanded;
        private int panelHeightCollapsed;
        /// <summary>
        /// Gap between the panel bottom and the form bottom, measured at construction. Example:
        /// form height 500 and panel bottom 450 give 50. A collapsed height of 66 then sets Top to
        /// 500 - 50 - 66 = 384, so the bottom stays at 450.
        /// </summary>
        private int initialPanelBottomToFormBottom;
        private Button defaultButton;
        public ButtonStrip(Panel panel, string buttonNameDefaultSelected, Form parent)
        {            
            // Things needed by the panel to work
            this.panel = panel;
            this.parentForm = parent;           
            initialPanelBottomToFormBottom = this.parentForm.Height - this.panel.Bottom;
            panelHeightExpanded =  panel.Height;

            // Get the objects from the panel
            foreach (Control control in this.panel.Controls)
            {
                if (control is PictureBox)
                {
                    PictureBox pictureBox = control as PictureBox;
                    // Picture boxes are matched by name prefix, and every button is collected
                    // whatever its name; any other child control is ignored.
                    if (pictureBox.Name.StartsWith("pbArrowUp"))
                    {
                        pbArrowUp = pictureBox;
                    }
                    else if (pictureBox.Name.StartsWith("pbArrowDown"))
                    {
                        pbArrowDown = pictureBox;
                    }
                }
                else if (control is Button)
                {
                    Button button = control as Button;
                    buttons.Add(button);
                    if (button.Name == buttonNameDefaultSelected) 
                    {
                        defaultButton = button;                        
                    }
                }
            }
            if (defaultButton == null)
            {
                throw new InvalidOperationException("The strip default button has not been initialized correctly!");
            }
            // Set the Status Button (top-down order, last button is the lowest one)
            statusButton = buttons.OrderBy(x => x.Top).LastOrDefault();
            // Set the status button as the first one
            SelectNew(defaultButton);           
            // Set the events
            statusButton.MouseDown += StatusButton_MouseDown;
            // Removing the status button from the list leaves only choice buttons for Collapse,
            // Expand and the loop in ItsMe; the status button is checked separately.
            buttons.Remove(statusButton);
            buttons.ForEach(x =>
            {
                x.Click += SelectorButton_Click;
            });

            // Distance to the border of the panelHeightCollapsed a distance equal to the one between the left panel edge and the left status button edge
            var distanceToEdge = (this.panel.Width - statusButton.Width) / 2;
            // Set how high needs to be the collapsed panel             
            panelHeightCollapsed = statusButton.Height + pbArrowUp.Height + (distanceToEdge * 2);
            // Set the disable image for the buttons;
            CheckEnabledState();

            // The panel is collapsed by default
            Collapse();
        }
        
        /// <summary>
        /// Public so callers can refresh the grayed images after changing a choice button's
        /// Enabled. The status button is skipped because its Image is another button's
        /// BackgroundImage, and disposing it would destroy that image.
        /// </summary>
        public void CheckEnabledState()
        {
            foreach (Control control in panel.Controls)
            {
                Button selectorButton = control as Button;
                if (selectorButton == null || statusButton == selectorButton)
                {
                    continue;
                }
                HandleEnabledState(selectorButton);
            }
        }

        private void HandleEnabledState(Button b)
        {
            // Any existing Image is disposed and cleared first, so repeated calls do not pile up
            // copies; enabled buttons end with no Image.
            if (b.Image != null)
            {
                b.Image.Dispose();
                b.Image = null;
            }
            if (!b.Enabled)
            {
                b.Image = CreateDisabledCopy(b.BackgroundImage);
            }
        }

        private Bitmap CreateDisabledCopy(Image original)
        {
            // Draws the original through a color matrix into a new bitmap of the same size; the
            // returned bitmap belongs to the caller.
            Bitmap disabledImage = new Bitmap(original.Width, original.Height);
            using (Graphics graphics = Graphics.FromImage(disabledImage))
            {
                // Creates a grayscale color matrix
                var colorMatrix = new ColorMatrix(
                    new float[][]
                    {
                        new float[] {.3f, .3f, .3f, 0, 0},
                        new float[] {.59f, .59f, .59f, 0, 0},
                        new float[] {.11f, .11f, .11f, 0, 0},
                        new float[] {.3f, .3f, .3f, 1, 0},
                        new float[] {0, 0, 0, 0, 1}
                    }
                );
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetColorMatrix(colorMatrix);
                    graphics.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
                        0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return disabledImage;
        }

        public bool Enabled
        {
            get
            {
                return statusButton.Enabled;
            }
            set
            {
                statusButton.Enabled = value;
            }
        }

        public bool Collapsed
        {
            // The state is derived from the panel height, so resizing the panel elsewhere changes
            // which way the status button toggles.
            get { return panel.Height == panelHeightCollapsed; }
        }
        
        public Panel Panel { get { return panel; } }

        public void Collapse()
        {            
            panel.Top = parentForm.Height - initialPanelBottomToFormBottom - panelHeightCollapsed;
            panel.Height = panelHeightCollapsed;
            buttons.ForEach(x =>
            {
                x.Visible = false;
            });
            SetArrowButtons(false);
        }

        public void Expand()
        {
            panel.Top = parentForm.Height - initialPanelBottomToFormBottom - panelHeightExpanded;
            panel.Height = panelHeightExpanded;
            buttons.ForEach(x =>
            {
                x.Visible = true;
            });
            SetArrowButtons(true);
        }

        private void SetArrowButtons(bool expanded)
        {
            if (pbArrowUp == null || pbArrowDown == null)
            {
                return;
            }
            //Show the down arrow only when the panel is expanded
            pbArrowDown.Visible = expanded;
            //Show the up arrow only when the panel is collapsed
            pbArrowUp.Visible = !expanded;
        }

        /// <summary>
        /// Reports whether a control is the panel, the status button, an arrow or one of the choice
        /// buttons; null returns false.
        /// </summary>
        public bool ItsMe(Control control)
        {
            if (control == null)
            {
                return false;
            }
            if (panel == control)
            {
                return true;
            }
            if (statusButton == control)
            {
                return true;
            }
            if (pbArrowUp == control)
            {
                return true;
            }
            if (pbArrowDown == control)
            {
                return true;
            }
            foreach (Button button in buttons) 
            {
                if (button == control)
                {
                    return true;
                }
            }
            return false;
        }

        private void SelectorButton_Click(object sender, EventArgs e)
        {
            Button newselected = sender as Button;
            // A choice tagged "usedefault", in any letter case, shows the default button's image
            // and text instead of its own.
            if (newselected.Tag != null && newselected.Tag.ToString().ToLower()== "usedefault") 
            {
                newselected = defaultButton;
            }
            SelectNew(newselected);
            Collapse();
        }

        public void SelectNew(Button selected)
        {
            // Only the status button's image and text change; no other record of the selection is
            // kept.
            statusButton.Image = selected.BackgroundImage;
            statusButton.Text = selected.Text;
        }

        private void StatusButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (Collapsed)
            {
                Expand();
            }
            else
            {
                Collapse();
            }
        }
    }
}
