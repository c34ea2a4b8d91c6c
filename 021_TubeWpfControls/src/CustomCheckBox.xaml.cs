/*
 * A click-toggled checkbox that keeps no state in fields: Checked and Enabled are read back from
 * which of four bitmap resources the image shows. Both setters go through UpdateImageSource, so
 * changing one state redraws the image with the other state kept. Only a real change of Checked
 * raises CheckedChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace TubeWpfControls
{
    /// <summary>
    /// Interaction logic for CustomCheckBox.xaml
    /// </summary>
    public partial class CustomCheckBox : UserControl
    {
        #region [-- Dependencies, properties --]

        /// <summary>
        /// Is control selected or not (false/true)
        /// </summary>
        public bool Checked
        {
            get
            {
                // The comparison is by reference against the resource objects, so any other source
                // reads as unchecked.
                return (image.Source == ImageByKey("CheckboxCheckedEnabledImage"))
                       || (image.Source == ImageByKey("CheckboxCheckedDisabledImage"));
            }

            set
            {
                // Assigning the current value returns here without raising CheckedChanged. A
                // change made from code raises the event just as a click does.
                if (value == Checked)
                    return;

                UpdateImageSource(Enabled, value);

                if (CheckedChanged != null)
                    CheckedChanged(value);
            }
        }

        /// <summary>
        /// Activates or deactivates control.
        /// </summary>
        public bool Enabled
        {
            get
            {
                // True only for the two enabled bitmaps.
                return (image.Source == ImageByKey("CheckboxCheckedEnabledImage"))
                       || (image.Source == ImageByKey("CheckboxUncheckedEnabledImage"));
            }

            set
            {
                if (value == Enabled)
                    return;

                text.Foreground = 
                    value 
                        ? ((Resources["CheckBoxEnabledBrush"] as System.Windows.Media.SolidColorBrush)) 
                        : ((Resources["CheckBoxDisabledBrush"] as System.Windows.Media.SolidColorBrush));

                // Checked is read before the image changes, so the old checked state carries into
                // the new bitmap. No CheckedChanged is raised here.
                UpdateImageSource(value, Checked);
            }
        }

        /// <summary>
        /// Sets control description
        /// </summary>
        public string Text
        {
            get { return text.Content as string; }
            set { text.Content = value; }
        }

        #endregion // [-- Depndencies, properties --]

        #region [-- Events FIRE --]

        public delegate void CheckedChangedHandler(bool isChecked);

        #endregion

        #region [-- Events --]

        public event CheckedChangedHandler CheckedChanged;

        #endregion // [-- Events --]

        #region [-- Constructor --]

        public CustomCheckBox()
        {
            InitializeComponent();

            // If the image already shows an enabled bitmap, the setter's early return leaves the
            // text brush unset.
            Enabled = true;
        }

        #endregion

        #region [-- Methods --]

        /// <summary>
        /// Mouse press - capture mouse
        /// </summary>
        private void controlMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With capture, the button-up reaches this control even if the pointer left the image
            // before release.
            image.CaptureMouse();
        }

        /// <summary>
        /// Mouse release - release mouse & 
        /// if enabled - update checked state and update image
        /// </summary>
        private void controlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release without capture, meaning the press began elsewhere, only drops the
            // capture. A release while disabled does the same, so a disabled box never toggles.
            if (!image.IsMouseCaptured || !Enabled)
            {
                image.ReleaseMouseCapture();
                return;
            }

            // else set reverse to previous value
            Checked = !Checked;
            image.ReleaseMouseCapture();
        }

        /// <summary>
        /// Depending on control state change
        /// image source
        /// </summary>
        private void UpdateImageSource(bool isEnabled, bool isChecked)
        {
            if (isEnabled)
                image.Source = isChecked ? ImageByKey("CheckboxCheckedEnabledImage") : ImageByKey("CheckboxUncheckedEnabledImage");
            else
                image.Source = isChecked ? ImageByKey("CheckboxCheckedDisabledImage") : ImageByKey("CheckboxUncheckedDisabledImage");
        }

        private BitmapImage ImageByKey(string key)
        {
            // The as cast yields null when the key holds anything but a BitmapImage.
            return Resources[key] as BitmapImage;
        }

        #endregion // [-- Methods --]
    }
}
