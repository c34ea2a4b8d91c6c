using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;

namespace TubeWpfControls
{
    /// <summary>
    /// Which on-screen keyboard a KeyboardTextbox offers.
    /// </summary>
    public enum KeyboardType
    {
        NoKeyboard,
        Numeric,
        Text
    }

    /// <summary>
    /// A text box for touch screens: a tap into it opens the on-screen keyboard of Windows, unless
    /// KeyboardType is NoKeyboard (for example when a barcode reader types the text).
    /// </summary>
    public class KeyboardTextbox : TextBox
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static readonly DependencyProperty KeyboardTypeProperty =
            DependencyProperty.Register("KeyboardType", typeof(KeyboardType), typeof(KeyboardTextbox), new PropertyMetadata(KeyboardType.Text));

        public KeyboardType KeyboardType
        {
            get { return (KeyboardType)GetValue(KeyboardTypeProperty); }
            set { SetValue(KeyboardTypeProperty, value); }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            ShowKeyboard();
        }

        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            base.OnPreviewTouchUp(e);
            ShowKeyboard();
        }

        private void ShowKeyboard()
        {
            if (KeyboardType == KeyboardType.NoKeyboard || !IsEnabled || IsReadOnly)
                return;
            try
            {
                Process.Start("osk.exe");
            }
            catch (Exception ex)
            {
                log.Warn(ex, "Could not start osk.exe");
            }
        }
    }
}
