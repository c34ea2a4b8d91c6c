// Stand-in for the Xceed WPF Toolkit's ColorPicker: a drop-down of the named WPF colours with a
// swatch of each; SelectedColor binds two-way and SelectedColorChanged reports a pick.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Lets the user pick one of the named colours; a colour set from code that has no name is
    /// shown as an extra entry.
    /// </summary>
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorPicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        public ColorPicker()
        {
            // Only the named WPF colours are offered, each as a combo box entry; the Xceed control
            // instead opens a popup with standard, available and recent colour lists and an
            // advanced colour canvas, and none of these exist here.
            foreach (PropertyInfo named in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                AddColor((Color)named.GetValue(null), named.Name);
            }
            SelectionChanged += (s, e) =>
            {
                if (SelectedItem is ComboBoxItem item)
                    SelectedColor = (Color)item.Tag;
            };
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        private ComboBoxItem AddColor(Color color, string name)
        {
            var swatch = new StackPanel { Orientation = Orientation.Horizontal };
            swatch.Children.Add(new Border { Width = 16, Height = 12, Margin = new Thickness(0, 0, 4, 0), Background = new SolidColorBrush(color), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) });
            swatch.Children.Add(new TextBlock { Text = name });
            var item = new ComboBoxItem { Content = swatch, Tag = color };
            Items.Add(item);
            return item;
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            var newColor = (Color?)e.NewValue;
            if (newColor.HasValue)
            {
                ComboBoxItem item = picker.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (Color)i.Tag == newColor.Value)
                    ?? picker.AddColor(newColor.Value, newColor.Value.ToString());
                picker.SelectedItem = item;
            }
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, newColor, SelectedColorChangedEvent));
        }
    }
}
