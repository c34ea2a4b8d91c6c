/*
 * Shows a text and a description over a background image, exposing the three values as dependency
 * properties so they can be set through XAML, bindings or styles. Each is registered with a null
 * default and no change callback, so this code does nothing when they change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TubeWpfControls
{
    /// <summary>
    /// Interaction logic for TextOnImageControl.xaml
    /// </summary>
    public partial class TextOnImageControl : UserControl
    {
        public TextOnImageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The CLR wrapper below only calls GetValue and SetValue. Bindings bypass it, so logic
        /// added to the wrapper would not run for them.
        /// </summary>
        public static readonly DependencyProperty BackgroundImageSourceProperty = DependencyProperty.Register(
            "BackgroundImageSource",
            typeof(ImageSource),
            typeof(TextOnImageControl),
            new PropertyMetadata(null));

        public ImageSource BackgroundImageSource
        {
            get { return (ImageSource) GetValue(BackgroundImageSourceProperty); }
            set { SetValue(BackgroundImageSourceProperty, value); }
        }


        public static readonly DependencyProperty ForegroundTextProperty = DependencyProperty.Register(
            "ForegroundText",
            typeof(string),
            typeof(TextOnImageControl),
            new PropertyMetadata(null));

        public string ForegroundText
        {
            get { return (string) GetValue(ForegroundTextProperty); }
            set { SetValue(ForegroundTextProperty, value); }
        }


        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(
            "DescriptionText",
            typeof(string),
            typeof(TextOnImageControl),
            new PropertyMetadata(null));

        public string DescriptionText
        {
            get { return (string) GetValue(DescriptionTextProperty); }
            set { SetValue(DescriptionTextProperty, value); }
        }
    }
}
