/*
 * Holds four defect-category colors for a roll map, which start as green, gold, orange and red.
 * Each setter ignores an unchanged value. On a real change it raises PropertyChanged and then
 * ColorChanged with the matching PenType. The constructor binds the control to itself and creates
 * the restore command, except in the designer or when the DataContext is already an
 * IQLinkRollMapConfiguration; in those cases CommandRestoreColors stays null.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media;
using TubeContracts.Configuration;
using TubeWpfControls.Commands;
using TubeWpfControls.Extensions;
using UserControl = System.Windows.Controls.UserControl;

namespace JalbeNix.QLink.UI.Settings
{
	public partial class RollMapColorsControl : UserControl, INotifyPropertyChanged, IRollMapColorsConfiguration
	{
		public ActionCommand CommandRestoreColors { get; private set; }
		/// <summary>
		/// Both events start with an empty handler, so raising them needs no null check.
		/// </summary>
		public event Action<PenType, Color> ColorChanged = (d, e) => { };

		public event PropertyChangedEventHandler PropertyChanged = (d, e) => { };

		private Color m_AcceptedDefectColor = Colors.Green;
		private Color m_SmallDefectColor = Colors.Gold;
		private Color m_MediumDefectColor = Colors.Orange;
		private Color m_LargeDefectColor = Colors.Red;

		public RollMapColorsControl()
		{
			InitializeComponent();

			if (this.InVisualStudio() || DataContext is IQLinkRollMapConfiguration)
				return;

			DataContext = this;

			CommandRestoreColors = new ActionCommand(p => RestoreColors());
		}

		public void RestoreColors()
		{
			this.RestoreColorsEx();
		}

		public Color SmallDefectColor
		{
			get { return this.m_SmallDefectColor; }
			set
			{
				// Assigning the current color again raises neither event.
				if (value != this.m_SmallDefectColor)
				{
					this.m_SmallDefectColor = value;
					this.OnPropertyChanged("SmallDefectColor");

					this.ColorChanged(PenType.Small, this.m_SmallDefectColor);
				}
			}
		}

		public Color MediumDefectColor
		{
			get { return this.m_MediumDefectColor; }
			set
			{
				if (value != this.m_MediumDefectColor)
				{
					this.m_MediumDefectColor = value;
					this.OnPropertyChanged("MediumDefectColor");

					this.ColorChanged(PenType.Medium, this.m_MediumDefectColor);
				}
			}
		}

		public Color LargeDefectColor
		{
			get { return this.m_LargeDefectColor; }
			set
			{
				if (value != this.m_LargeDefectColor)
				{
					this.m_LargeDefectColor = value;
					this.OnPropertyChanged("LargeDefectColor");

					this.ColorChanged(PenType.Large, this.m_LargeDefectColor);
				}
			}
		}

		public Color AcceptedDefectColor
		{
			get { return this.m_AcceptedDefectColor; }
			set
			{
				if (value != this.m_AcceptedDefectColor)
				{
					this.m_AcceptedDefectColor = value;
					this.OnPropertyChanged("AcceptedDefectColor");

					this.ColorChanged(PenType.Accepted, this.m_AcceptedDefectColor);
				}
			}
		}

		/// <summary>
		/// Overload for callers that already have the event arguments.
		/// </summary>
		protected void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			this.PropertyChanged(this, e);
		}

		protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
