using System;
using System.Drawing;
using System.Windows.Forms;

namespace TubeForms
{
	/// <summary>
	/// This class provides form iconization.
	/// If one wants to iconize an arbitrary Form, it should create a nqWinFormIconizer
	/// instance and provide it with the iconizable Form. One also specifies
	/// the height of the resulting icon, in pixels, and the position of the iconized Form.
	/// </summary>
	public class nqWinFormIconizer : Form
	{
		private Form sourceForm;
		private int height;
		private Point location;
		private Bitmap iconBitmap;

		/// <summary>
		/// Iconizer constructor.
		/// </summary>
		/// <param name="sourceForm">the sourceForm to iconize</param>
		/// <param name="location">the icon location on the screen</param>
		/// <param name="height">the icon height in pixels</param>
		public nqWinFormIconizer(Form sourceForm, Point location, int height)
		{
			this.sourceForm = sourceForm;
			this.location = location;
			this.height = height;

			this.FormBorderStyle = FormBorderStyle.None;

			this.MouseClick += new MouseEventHandler(Iconizer_MouseClick);
			sourceForm.Shown += new EventHandler(FormToIconize_Shown);
			sourceForm.Resize += new EventHandler(SourceForm_Resize);
			sourceForm.VisibleChanged += new EventHandler(SourceForm_VisibleChanged);
			this.Shown += new EventHandler(Iconizer_Shown);
		}

		private void SourceForm_VisibleChanged(object sender, EventArgs e)
		{
			if (sourceForm.Visible)
			{
				Hide();
			}
			else
			{
				// Shown with the source's owner so the snapshot sits in the same owner chain as
				// the form it stands in for.
				Show(sourceForm.Owner);
				Size = CalculateBoundaries().Size;
				// The bitmap is only created lazily here or on resize; until then UpdateIconImage
				// draws nothing.
				if (iconBitmap == null)
				{
					CreateIconBitmap();
				}
				// The snapshot is taken while the source is hidden, so it shows the source's last
				// drawn state.
				UpdateIconImage();
			}
		}

		private void SourceForm_Resize(object sender, EventArgs e)
		{
			// Recreating on every resize keeps the icon's aspect ratio matched, e.g. a 800x600
			// source at height 60 gives an 80x60 icon.
			CreateIconBitmap();
		}

		private void FormToIconize_Shown(object sender, EventArgs e)
		{
			this.Location = this.location;
			this.Size = CalculateBoundaries().Size;
			this.UpdateIconImage();
		}

		private void CreateIconBitmap()
		{
			Rectangle iconBounds = CalculateBoundaries();
			iconBitmap = new Bitmap(iconBounds.Width, iconBounds.Height);
		}

		private Rectangle CalculateBoundaries()
		{
			// calculate width factor
			double widthFactor = (double)(sourceForm.Width) / sourceForm.Height;

			// create rectangle
			Rectangle rect = new Rectangle(new Point(), new Size((int)(height * widthFactor), height));

			return rect;
		}

		private void Iconizer_Shown(object sender, EventArgs e)
		{
			Size = CalculateBoundaries().Size;
			Location = location;
		}

		private void Iconizer_MouseClick(object sender, MouseEventArgs e)
		{
			Hide();
			// Showing the source raises VisibleChanged, which also hides this form.
			sourceForm.Show(sourceForm.Owner);
		}

		public void UpdateIconImage()
		{
			if (iconBitmap == null)
			{
				return;
			}
			Rectangle sourceRect = new Rectangle(0, 0, sourceForm.Width, sourceForm.Height);
			using (Bitmap bmp = new Bitmap(sourceRect.Width, sourceRect.Height))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					sourceForm.DrawToBitmap(bmp, sourceRect);
                }

				// Draw the iconized image
				using (Graphics gg = Graphics.FromImage(iconBitmap))
				{
                    // Scales the full source capture down into the whole icon bitmap.
                    gg.DrawImage(bmp,
						new Rectangle(0, 0, iconBitmap.Width, iconBitmap.Height),
						sourceRect,
						GraphicsUnit.Pixel);
					this.BackgroundImage = iconBitmap;
					Refresh();
				}
			}
		}
	}
}
