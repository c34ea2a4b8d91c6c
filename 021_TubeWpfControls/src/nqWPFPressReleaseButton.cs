using System.Windows;
using System.Windows.Controls;

namespace TubeWpfControls
{
    /// <summary>
    /// A button that stays pressed or released, like the freeze button of the roll map. The owner
    /// sets PressReleaseState in its Click handler.
    /// </summary>
    public class nqWPFPressReleaseButton : Button
    {
        public enum State
        {
            normal,
            down,
            Released = normal,
            Pressed = down
        }

        public static readonly DependencyProperty PressReleaseStateProperty =
            DependencyProperty.Register("PressReleaseState", typeof(State), typeof(nqWPFPressReleaseButton),
                new PropertyMetadata(State.normal, (d, e) => ((nqWPFPressReleaseButton)d).ShowState()));

        public nqWPFPressReleaseButton()
        {
            ShowState();
        }

        public State PressReleaseState
        {
            get { return (State)GetValue(PressReleaseStateProperty); }
            set { SetValue(PressReleaseStateProperty, value); }
        }

        /// <summary>
        /// A pressed button looks sunk in: a thick border.
        /// </summary>
        private void ShowState()
        {
            BorderThickness = new Thickness(PressReleaseState == State.down ? 3 : 1);
        }
    }
}
