using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// States of an nqToggleButton: a button toggles either between On and Off or between Up and
    /// Down, as its first state says. On and Up count as true and show ImageOn; Off and Down count
    /// as false and show ImageOff.
    /// </summary>
    public enum nqToggleState
    {
        On,
        Off,
        Up,
        Down
    }

    /// <summary>
    /// Raised when an nqToggleButton's state changes, with the new state.
    /// </summary>
    public delegate void ToggleEventHandler(nqToggleState newState);

    /// <summary>
    /// Button that keeps a state: a click switches On/Off (or Up/Down) and raises Toggled; the
    /// image follows the state.
    /// </summary>
    public class nqToggleButton : Button
    {
        private nqToggleState m_ToggleState = nqToggleState.Off;
        private Image m_ImageOn;
        private Image m_ImageOff;

        /// <summary>
        /// Raised when the state changes by a click or by setting ToggleState.
        /// </summary>
        public event ToggleEventHandler Toggled;

        /// <summary>
        /// Image shown in the states On and Up.
        /// </summary>
        [DefaultValue(null)]
        public Image ImageOn
        {
            get { return m_ImageOn; }
            set { m_ImageOn = value; ShowStateImage(); }
        }

        /// <summary>
        /// Image shown in the states Off and Down.
        /// </summary>
        [DefaultValue(null)]
        public Image ImageOff
        {
            get { return m_ImageOff; }
            set { m_ImageOff = value; ShowStateImage(); }
        }

        /// <summary>
        /// The state; setting another one shows its image and raises Toggled.
        /// </summary>
        [DefaultValue(nqToggleState.Off)]
        public nqToggleState ToggleState
        {
            get { return m_ToggleState; }
            set
            {
                if (m_ToggleState == value)
                    return;
                m_ToggleState = value;
                ShowStateImage();
                Toggled?.Invoke(value);
            }
        }

        /// <summary>
        /// Sets the state of the button's pair from a flag (true: On or Up, false: Off or Down)
        /// without raising Toggled.
        /// </summary>
        public void SetToggleStateBoolean(bool state)
        {
            bool upDown = m_ToggleState == nqToggleState.Up || m_ToggleState == nqToggleState.Down;
            m_ToggleState = upDown
                ? (state ? nqToggleState.Up : nqToggleState.Down)
                : (state ? nqToggleState.On : nqToggleState.Off);
            ShowStateImage();
        }

        /// <summary>
        /// A click switches to the other state of the pair.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            switch (m_ToggleState)
            {
                case nqToggleState.On: ToggleState = nqToggleState.Off; break;
                case nqToggleState.Off: ToggleState = nqToggleState.On; break;
                case nqToggleState.Up: ToggleState = nqToggleState.Down; break;
                case nqToggleState.Down: ToggleState = nqToggleState.Up; break;
            }
        }

        private void ShowStateImage()
        {
            Image image = m_ToggleState == nqToggleState.On || m_ToggleState == nqToggleState.Up ? m_ImageOn : m_ImageOff;
            if (image != null)
                Image = image;
        }
    }
}
