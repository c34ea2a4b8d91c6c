/*
 * Turns a PictureBox into a horizontal slider handle that moves along a track panel and maps its
 * Left position to an integer between Minimum and Maximum. Dragging the handle, or clicking the
 * track or container beside it, goes through InternalSetValue. Value clamps the number and moves
 * the handle, and the change is reported to valueChangedAction. Releasing the mouse reports the
 * current value to changeReadyAction.
 */
using System;
using System.Windows.Forms;

namespace TubeForms
{
    public class ButtonSlider : IDisposable
    {
        protected PictureBox sliderBar;
        protected Panel track;
        protected Panel container;
        /// <summary>
        /// Cursor X in container coordinates at mouse down. Together with buttonLeftStart, the
        /// handle's Left at that moment, it turns later cursor positions into a new Left.
        /// </summary>
        protected int startX;
        protected int _value;
        protected int buttonLeftStart;
        protected Action<int> valueChangedAction;
        protected Action<int> changeReadyAction;
        public int Maximum { get; set; } = 100;
        public ButtonSlider(PictureBox sliderBar, Panel container, Panel track, int initialValue, Action<int> valueChangedAction, Action<int> changeReadyAction)
        {
            this.sliderBar = sliderBar;
            this.container = container;
            this.track = track;
            this._value = initialValue;
            this.valueChangedAction = valueChangedAction;
            this.changeReadyAction = changeReadyAction;
            this.sliderBar.MouseDown += Button_MouseDown;
            this.sliderBar.MouseMove += Button_MouseMove;
            this.sliderBar.MouseUp += Button_MouseUp;
            this.container.MouseDown += OutsideButton_MouseDown;
            this.track.MouseDown += OutsideButton_MouseDown;
            this.container.MouseUp += Button_MouseUp;
            this.track.MouseUp += Button_MouseUp;
            // Places the handle using the default range of 0 to 100, because Minimum and Maximum
            // can only be changed after construction; the initial value is not clamped here.
            SetLeftPosition();
        }

        public int Minimum { get; set; }

        private int SliderBarCenter { get { return sliderBar.Left + sliderBar.Width / 2; } }

        private void OutsideButton_MouseDown(object sender, MouseEventArgs e)
        {
            // When the click comes from the track, e.X is relative to the track, so the handle
            // centre is shifted into track coordinates before comparing. Each click moves the
            // value one step toward the click, not onto it.
            int SliderBarCenter = this.SliderBarCenter - (sender == this.track ? this.track.Left : 0);
            if (e.X < SliderBarCenter)
            {
                if (this._value > Minimum)
                {
                    InternalSetValue(_value - 1);
                }
            }
            else if (e.X > SliderBarCenter)
            {
                if (this._value < Maximum)
                {
                    InternalSetValue(_value + 1);
                }
            }
        }

        /// <summary>
        /// Example: track Left 10, track width 210 and handle width 10 give 200 free pixels; with a
        /// range of 0 to 100 that is a ratio of 2, so value 25 puts Left at 10 + 25 * 2 = 60.
        /// </summary>
        private void SetLeftPosition()
        {
            //set the left position according Value
            this.sliderBar.Left = Math.Min(ButtonLeftMaximum, ButtonLeftMinimum + (int)((this._value - Minimum) * PixelToValueRatio));
        }

        /// <summary>
        /// Also attached to the container's and track's MouseUp, so a click beside the handle
        /// reports the value as well.
        /// </summary>
        private void Button_MouseUp(object sender, MouseEventArgs e)
        {
            //justification des valeurs
            if (changeReadyAction != null)
            {
                changeReadyAction(this._value);
            }
        }

        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // e.X is relative to the handle, so Left + e.X is the cursor in container coordinates.
            // Subtracting startX gives the drag distance, which is added to the Left recorded at
            // mouse down.
            SetTrackPosition(buttonLeftStart + this.sliderBar.Left + e.X - startX);
        }

        private void SetTrackPosition(int position)
        {
            // On prend le max de la position; ce qui met le minmax de la position à la valeur de départ    
            // Ensuite, on prend le min de ce max avec la position du ButtonLeftMaximum; ce qui provoque une sorte d'espace de séparation  
            this.sliderBar.Left = Math.Max(ButtonLeftMinimum, Math.Min(ButtonLeftMaximum, position));
            // This inverts SetLeftPosition: with the numbers above, Left 60 gives 0 + (60 - 10) /
            // 2 = 25. The cast truncates, so a partial step falls back toward Minimum.
            InternalSetValue((int)(Minimum + (this.sliderBar.Left - ButtonLeftMinimum) / PixelToValueRatio));
        }

        int TrackPositionFromValue(int value)
        {
            return (int)((value - Minimum + ButtonLeftMinimum / PixelToValueRatio) * PixelToValueRatio);
        }

        void InternalSetValue(int value)
        {
            // Si c'est pareil, y pas besoin de setter
            if (this._value == value)
            {
                return;
            }
            // The check above compares the requested value, so an out-of-range request still gets
            // here; the setter clamps it and the callback receives the clamped value.
            Value = value;
            if (valueChangedAction != null)
            {
                valueChangedAction(this._value);
            }
        }

        private void Button_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            startX = this.sliderBar.Left + e.X;
            buttonLeftStart = this.sliderBar.Left;
        }

        public void Dispose()
        {
            this.sliderBar.MouseDown -= Button_MouseDown;
            this.sliderBar.MouseMove -= Button_MouseMove;
            this.sliderBar.MouseUp -= Button_MouseUp;
            this.container.MouseDown -= OutsideButton_MouseDown;
            this.track.MouseDown -= OutsideButton_MouseDown;
            this.container.MouseUp -= Button_MouseUp;
            this.track.MouseUp -= Button_MouseUp;
        }

        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Every assignment is clamped and moves the handle immediately; setting Value
                // directly never raises valueChangedAction.
                this._value = Math.Max(Minimum, Math.Min(Maximum, value));
                SetLeftPosition();
            }
        }

        protected int Range {
            get {
                return (this.Maximum - Minimum);
            } 
        }
        protected int ButtonMovingRange { 
            get {
                return this.track.Width - this.sliderBar.Width;
            } 
        }
        protected double PixelToValueRatio { 
            get {
                return (double)ButtonMovingRange / (double)Range;
            } 
        }
        protected double ValueToPixelRatio { 
            get {
                return (double)Range / (double)ButtonMovingRange;
            } 
        }
        protected int ButtonLeftMinimum { 
            get {
                // Bouton dont le offset de Left est à 0, comme prise de départ
                return this.track.Left;
            } 
        }
        protected int ButtonLeftMaximum { 
            get {
                // On ajoute simplement l'espace dans le quel le bouton peut bouger à la position de base du bouton
                return this.track.Left + ButtonMovingRange;
            } 
        }
    }
}
