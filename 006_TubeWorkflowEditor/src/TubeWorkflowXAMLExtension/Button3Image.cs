using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using TubeWpfControls.Commands;

namespace TubeWorkflowXAMLExtension
{
    /// <summary>
    /// A button that shows one of three images: normal, pressed and disabled. Without images it
    /// shows its content.
    /// </summary>
    public class Button3Image : Button
    {
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(Button3Image), new PropertyMetadata(null, (d, e) => ((Button3Image)d).ShowImage()));
        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(Button3Image), new PropertyMetadata(null, (d, e) => ((Button3Image)d).ShowImage()));
        public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(Button3Image), new PropertyMetadata(null, (d, e) => ((Button3Image)d).ShowImage()));

        private readonly Image m_Image = new Image { Stretch = Stretch.Uniform };
        private object m_Text;

        public Button3Image()
        {
            IsEnabledChanged += (s, e) => ShowImage();
            DependencyPropertyDescriptor.FromProperty(IsPressedProperty, typeof(Button3Image)).AddValueChanged(this, (s, e) => ShowImage());
        }

        public ImageSource NormalImage { get { return (ImageSource)GetValue(NormalImageProperty); } set { SetValue(NormalImageProperty, value); } }
        public ImageSource PressedImage { get { return (ImageSource)GetValue(PressedImageProperty); } set { SetValue(PressedImageProperty, value); } }
        public ImageSource DisabledImage { get { return (ImageSource)GetValue(DisabledImageProperty); } set { SetValue(DisabledImageProperty, value); } }

        private void ShowImage()
        {
            ImageSource image = ThreeImages.Choose(NormalImage, PressedImage, DisabledImage, IsEnabled, IsPressed);
            m_Text = ThreeImages.Show(this, m_Image, image, m_Text);
        }
    }

    /// <summary>
    /// A toggle button with the three images of Button3Image, pressed while checked. Bound to a
    /// CheckedRelayCommand it shows the command's state, which the command toggles, and a
    /// CheckedTextRelayCommand's text where it has no images.
    /// </summary>
    public class ToggleButton3Image : ToggleButton
    {
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(ToggleButton3Image), new PropertyMetadata(null, (d, e) => ((ToggleButton3Image)d).ShowImage()));
        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(ToggleButton3Image), new PropertyMetadata(null, (d, e) => ((ToggleButton3Image)d).ShowImage()));
        public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(ToggleButton3Image), new PropertyMetadata(null, (d, e) => ((ToggleButton3Image)d).ShowImage()));

        private readonly Image m_Image = new Image { Stretch = Stretch.Uniform };
        private object m_Text;

        public ToggleButton3Image()
        {
            IsEnabledChanged += (s, e) => ShowImage();
            Checked += (s, e) => ShowImage();
            Unchecked += (s, e) => ShowImage();
        }

        public ImageSource NormalImage { get { return (ImageSource)GetValue(NormalImageProperty); } set { SetValue(NormalImageProperty, value); } }
        public ImageSource PressedImage { get { return (ImageSource)GetValue(PressedImageProperty); } set { SetValue(PressedImageProperty, value); } }
        public ImageSource DisabledImage { get { return (ImageSource)GetValue(DisabledImageProperty); } set { SetValue(DisabledImageProperty, value); } }

        /// <summary>
        /// A checked command keeps the state; the button only follows it.
        /// </summary>
        protected override void OnToggle()
        {
            if (!(Command is CheckedRelayCommand))
            {
                base.OnToggle();
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == CommandProperty && e.NewValue is CheckedRelayCommand command)
            {
                SetBinding(IsCheckedProperty, new Binding(nameof(CheckedRelayCommand.IsChecked)) { Source = command, Mode = BindingMode.OneWay });
                if (command is CheckedTextRelayCommand && NormalImage == null)
                {
                    SetBinding(ContentProperty, new Binding(nameof(CheckedTextRelayCommand.Text)) { Source = command, Mode = BindingMode.OneWay });
                }
            }
        }

        private void ShowImage()
        {
            ImageSource image = ThreeImages.Choose(NormalImage, PressedImage, DisabledImage, IsEnabled, IsChecked == true);
            m_Text = ThreeImages.Show(this, m_Image, image, m_Text);
        }
    }

    internal static class ThreeImages
    {
        /// <summary>
        /// The disabled image while disabled, the pressed one while pressed, else the normal one;
        /// a missing image falls back to the normal one.
        /// </summary>
        internal static ImageSource Choose(ImageSource normal, ImageSource pressed, ImageSource disabled, bool enabled, bool down)
        {
            if (!enabled && disabled != null)
                return disabled;
            if (down && pressed != null)
                return pressed;
            return normal;
        }

        /// <summary>
        /// Puts the image into the button, or gives the button back the content it had before an
        /// image was shown; returns that content.
        /// </summary>
        internal static object Show(ContentControl button, Image holder, ImageSource image, object text)
        {
            if (image == null)
            {
                if (button.Content == holder)
                    button.Content = text;
                return text;
            }
            if (button.Content != holder)
                text = button.Content;
            holder.Source = image;
            button.Content = holder;
            return text;
        }
    }
}
