using System;
using TubeWpfControls.DefectQueue.Model;
using TubeWpfControls.DefectQueue.Settings;
using TubeContracts.Configuration;
using TubeBase;
using TubeContracts.Pattern;

namespace TubeWpfControls.DefectQueue.ViewModel
{
    public class nqWPFDefectQueueControlViewModel : NotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Defect queue settings
        /// </summary>
        private IDefectQueueSystemSettings settings;
        private Repeat[] _repeats;
        private double _cameraToTargetPx;
        private double _scaledRepeatHeight;
        private double _scaledRepeatWidth;
        private int _repeatsToDisplayCount;
        private int _horizontalElementCount;
        private int _controlHeight;
        private int _controlWidth;
        private double _containerRepeatWidth;
        private double _translationX;
        private double _translationXStartingPosition;
        private double _actualMovedDistance;
        private long _actualMovedLines;
        private double _actualTargetPosition;
        private int _selectedIndex = -1;
        private delegate void NewTargetPositionDelegate(int j, int x);
        private int _defectCount;
        private double buffer;
        private TubeBase.nqErrorQueue errors;
        private double _nextDefectPosition;
        private double _selectedDefectPosition;
        private NewTargetPositionDelegate RepeatMove;
        #endregion Fields

        #region Ctors

        /// <summary>
        /// Default Ctor
        /// </summary>
        public nqWPFDefectQueueControlViewModel()
        {
            // init the settings with test values
            this.settings = new nqWPFDefectQueueTestSettings();
            // The defaults come from test settings, so this constructor suits designer or test use
            // only.
            _nqWPFDefectQueueViewModel();
        }

        /// <summary>
        /// Custom Ctor.
        /// </summary>
        /// <param name="s"></param>
        public nqWPFDefectQueueControlViewModel(IDefectQueueSystemSettings s)
        {
            this.settings = s;
            _nqWPFDefectQueueViewModel();
        }

        private void _nqWPFDefectQueueViewModel()
        {
            // Holds the registration signals passed in through InsertSignal.
            errors = new nqErrorQueue(131072);

            InitializeControl();
        }
        #endregion Ctors

        #region Properties

        /// <summary>
        /// Repeat color, like for example: "White"
        /// </summary>
        public string RepeatColor
        {
            get { return this.settings.RepeatColor; }
            set
            {
                settings.RepeatColor = value;
                OnPropertyChanged("RepeatColor");
            }
        }

        /// <summary>
        /// Defect queue color, used to mark where a defect is, like for example: "Red"
        /// </summary>
        public string DefectColor
        {
            get { return this.settings.DefectColor; }
            set
            {
                settings.DefectColor = value;
                OnPropertyChanged("DefectColor");
            }
        }

        /// <summary>
        /// Target position color, a vertical line marking the physical position.
        /// </summary>
        public string TargetPositionColor
        {
            get { return this.settings.TargetPositionColor; }
            set
            {
                settings.TargetPositionColor = value;
                OnPropertyChanged("TargetPositionColor");
            }
        }

        /// <summary>
        /// Defect queue background color, like for example: "White"
        /// </summary>
        public string BackgroundColor
        {
            get { return this.settings.BackgroundColor; }
            set
            {
                settings.BackgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Selected repeat color
        /// </summary>
        public string SelectedColor
        {
            get { return this.settings.SelectedColor; }
            set
            {
                settings.SelectedColor = value;
                OnPropertyChanged("SelectedColor");
            }
        }

        /// <summary>
        /// Direction arrow color, indicating the web movement direction.
        /// </summary>
        public string DirectionArrowColor
        {
            get { return this.settings.DirectionArrowColor; }
            set
            {
                settings.DirectionArrowColor = value;
                OnPropertyChanged("DirectionArrowColor");
            }
        }

        /// <summary>
        /// Defect queue length in millimeters. This denotes the maximum distance
        /// for displaying the defects starting from the camera position.
        /// </summary>
        public double QueueLength
        {
            get { return this.settings.QueueLength; }
            set
            {
                settings.QueueLength = value;
                OnPropertyChanged("QueueLength");
            }
        }

        /// <summary>
        /// Repeat length in millimeters. This denotes the distance at which the
        /// repeats are displayed.
        /// </summary>
        public double RepeatLength
        {
            get { return this.settings.RepeatLength; }
        }

        /// <summary>
        /// Gets the ammount of web length from camera to the target position (physical cut).
        /// </summary>
        public long CameraToTarget
        {
            get { return (long)this.settings.CameraToTarget; }
        }

        /// <summary>
        /// Gets the horizontal or vertical web layout.
        /// 0 for horizontal, 1 for vertical.
        /// </summary>
        public int OrientationIndex
        {
            get { return this.settings.OrientationIndex; }
            set
            {
                settings.OrientationIndex = value;
                OnPropertyChanged("OrientationIndex");
            }
        }

        /// <summary>
        /// Lenght of web control in web movement direction. This length is 
        /// displayed on screen like in millimeters. But do not forget that
        /// our coordinates are not millimeters, but rather G-Code numbers.
        /// </summary>
        public int ControlLengthInWebDirection
        {
            get { return this.settings.ControlLengthInWebDirection; }
            set
            {
                settings.ControlLengthInWebDirection = value;
                OnPropertyChanged("ControlLengthInWebDirection");
            }
        }

        /// <summary>
        /// Lenght of web control in lateral direction. This length is 
        /// displayed on screen like in millimeters. But do not forget that
        /// our coordinates are not millimeters, but rather G-Code numbers.
        /// </summary>
        public int ControlLengthInLateralDirection
        {
            get { return this.settings.ControlLengthInLateralDirection; }
            set
            {
                settings.ControlLengthInLateralDirection = value;
                OnPropertyChanged("ControlLengthInLateralDirection");
            }
        }

        /// <summary>
        /// The width of the control in pixels in the case of horizontal 
        /// orientation.        
        /// </summary>
        public int ControlWidth
        {
            get { return _controlWidth; }
            set
            {
                _controlWidth = value;
                OnPropertyChanged("ControlWidth");
            }
        }

        /// <summary>
        /// Height of the control in pixels. This also indicates the width 
        /// of our web. For a 4 meter wide web control, the height of the 
        /// control in pixels will be then 4000. 
        /// </summary>
        public int ControlHeight
        {
            get { return _controlHeight; }
            set
            {
                _controlHeight = value;
                OnPropertyChanged("ControlHeight");
            }
        }

        /// <summary>
        /// The width of the entire repeats container, in pixels.
        /// </summary>
        public double ContainerRepeatWidth
        {
            get { return _containerRepeatWidth; }
            set
            {
                _containerRepeatWidth = value;
                OnPropertyChanged("ContainerRepeatWidth");
            }
        }

        /// <summary>
        /// The array of repeats that the controls handles.
        /// </summary>
        public Repeat[] Repeats
        {
            get { return _repeats; }
            set
            {
                _repeats = value;
                OnPropertyChanged("Repeats");
            }
        }

        /// <summary>
        /// Height of one of the Repeat componenets in the array, in pixels.
        /// </summary>
        public double ScaledRepeatHeight
        {
            get { return _scaledRepeatHeight; }
            set
            {
                _scaledRepeatHeight = value;
                OnPropertyChanged("ScaledRepeatHeight");
            }
        }

        /// <summary>
        /// Width of one of the Repeat componenets in the array, in pixels.
        /// </summary>
        public double ScaledRepeatWidth
        {
            get { return _scaledRepeatWidth; }
            set
            {
                _scaledRepeatWidth = value;
                OnPropertyChanged("ScaledRepeatWidth");
            }
        }

        /// <summary>
        /// The ammount of web length from camera to the target position (physical cut),
        /// in pixels.
        /// </summary>
        public double CameraToTargetPx
        {
            get { return _cameraToTargetPx; }
            set
            {
                _cameraToTargetPx = value;
                OnPropertyChanged("CameraToTargetPx");
            }
        }

        /// <summary>
        /// The left to right, or top to bottom movement of the control array
        /// </summary>
        public double TranslationX
        {
            get { return _translationX; }
            set
            {
                _translationX = value;
                OnPropertyChanged("TranslationX");
            }
        }

        /// <summary>
        /// Ammount of web in current repeat.
        /// </summary>
        public double ActualMovedDistance
        {
            get { return _actualMovedDistance; }
            set
            {
                _actualMovedDistance = value;
                OnPropertyChanged("ActualMovedDistance");
            }
        }

        /// <summary>
        /// Target, or in our special case physical position.
        /// </summary>
        public double ActualTargetPosition
        {
            get { return _actualTargetPosition; }
            set
            {
                _actualTargetPosition = value;
                OnPropertyChanged("ActualTargetPosition");
            }
        }

        /// <summary>
        /// Index of the selected Repeat in the Repeats array.
        /// -1 if no Repeat is selected.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Current number of defects.
        /// </summary>
        public int DefectCount
        {
            get { return _defectCount; }
            set
            {
                _defectCount = value;
                OnPropertyChanged("DefectCount");
            }
        }

        public double NextDefectPosition
        {
            get { return _nextDefectPosition; }
            set
            {
                _nextDefectPosition = value;
                OnPropertyChanged("NextDefectPosition");
            }
        }

        public double SelectedDefectPosition
        {
            get { return _selectedDefectPosition; }
            set
            {
                _selectedDefectPosition = value;
                OnPropertyChanged("SelectedDefectPosition");
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Order matters: the counts come before the dimensions, and the scaled width must be set
        /// before the repeats use it for their pixel positions.
        /// </summary>
        internal void InitializeControl()
        {
            InitializeValues();
            SetControlDimensions();
            InitializeRepeatArray();
        }

        /// <summary>
        /// Repeats is cleared first so bindings see a change, then every value and the array are
        /// rebuilt. Existing defects and the selection are lost.
        /// </summary>
        internal void resetControl()
        {
            Repeats = null;
            SelectedIndex = -1;
            InitializeControl();
        }

        private void InitializeRepeatArray()
        {
            Repeats = new Repeat[_repeatsToDisplayCount];
            double lrDeg = settings.RepeatLength;
            double cameraToTarget = settings.CameraToTarget;

            for (int i = 0; i < _repeats.Length; i++)
            {
                // Repeat i starts one repeat length behind index i, so index 0 sits one repeat
                // before the camera origin. Its target distance is that value shifted by
                // CameraToTarget, and its pixel position is i repeat widths.
                Repeats[i] = new Repeat(i,
                    (i - 1) * lrDeg,
                    (-cameraToTarget + ((i - 1) * lrDeg)),
                    i * _scaledRepeatWidth);
            }
        }

        /// <summary>
        /// Recomputes the same coordinates as InitializeRepeatArray on the existing objects, so the
        /// defect and selection flags are kept.
        /// </summary>
        private void UpdateRepeatCoordinates()
        {
            double lrDeg = settings.RepeatLength;
            double cameraToTarget = settings.CameraToTarget;

            for (int i = 0; i < _repeats.Length; i++)
            {
                _repeats[i].UpdateCoordinates(
                        (i - 1) * lrDeg,
                        (-cameraToTarget + ((i - 1) * lrDeg)),
                        i * _scaledRepeatWidth
                );
            }
        }

        /// <summary>
        /// Sets the repeat count and the counters, which SetControlDimensions and
        /// InitializeRepeatArray both depend on, so it must run first.
        /// </summary>
        private void InitializeValues()
        {
            RepeatMove = NewActualTargetPositionLtR;
                // we want one extra repeat added to the control
                _repeatsToDisplayCount = (int)(settings.QueueLength / settings.RepeatLength) + 1;

                // we also want one extra space on the left and right to easen the animation
                _horizontalElementCount = _repeatsToDisplayCount + 2;

                _actualMovedDistance = 0;
                ActualTargetPosition = _actualMovedDistance - settings.CameraToTarget;
        }

        private void SetControlDimensions()
        {
            ControlHeight = settings.ControlLengthInLateralDirection;
            ControlWidth = settings.ControlLengthInWebDirection;
            ScaledRepeatHeight = _controlHeight;
            // Width is divided over the element count minus one. With 11 repeats there are 13
            // elements, so a ControlWidth of 1200 gives 100 px per repeat.
            ScaledRepeatWidth = ((double)_controlWidth / (double)(_horizontalElementCount - 1));

            // With the example above, the container is 100 * 10 = 1000 px. The start translation
            // of -(1000 + 100) = -1100 places the array fully off screen to the left before any
            // movement.
            ContainerRepeatWidth = _scaledRepeatWidth * (_repeatsToDisplayCount - 1);
            // Converts the camera-to-target distance to pixels in proportion to the queue. A
            // distance of 300 over a 1000 queue and a 1000 px container gives 300 px.
            CameraToTargetPx = (settings.CameraToTarget / settings.QueueLength) * _containerRepeatWidth;
            // This overwrites the target position set in InitializeValues, placing it one further
            // repeat behind the camera-to-target offset.
            ActualTargetPosition = -settings.CameraToTarget - ((long)settings.RepeatLength);

            _translationXStartingPosition =  -_containerRepeatWidth - _scaledRepeatWidth;
            TranslationX = _translationXStartingPosition;
        }

        /// <summary>
        /// Scrolls left to right. While TranslationX is still below minus one repeat width, the
        /// array is still filling, so jumps become pixels and defects stay in their repeats. After
        /// that, jumps shift defects and the selection by whole repeats and x is the remaining
        /// pixel offset.
        /// </summary>
        private void NewActualTargetPositionLtR(int jumps, int x)
        {
            // we're still animating the first repeat
            if (TranslationX < -_scaledRepeatWidth)
            {
                x += jumps * (int)_scaledRepeatWidth;
                TranslationX += x;
                return;
            }
            // if this is true, then the first repeat is moved completly off screen,
            // and we need to pop out unnecessary animation jumps
            else if (TranslationX + x >= 0)
            {
                jumps++;
                x -= (int)_scaledRepeatWidth;
            }

            // in the case where TranslationX is at _translationXStartingPosition, 
            // and we've made a jump,
            // we want to move the defects
            MoveDefectsLtR(jumps);

            // move the selection marker to the next repeat
            if (_selectedIndex != -1)
            {
                MoveSelectedRepeat(jumps);
            }

            TranslationX += x;
        }

        private void MoveDefectsLtR(int jumps)
        {
            // Walks from the last index down, so a defect shifted up by jumps is never visited
            // again and moved twice in one call. Defects pushed past the last repeat are dropped.
            for (int i = _repeatsToDisplayCount - 1; i >= 0; i--)
            {
                if (_repeats[i].HasDefect)
                {
                    // turning off the defect on the current repeat
                    _repeats[i].HasDefect = false;
                    // positionig the defect to the next repeat in line
                    if (i < _repeatsToDisplayCount - jumps)
                    {
                        _repeats[i + jumps].HasDefect = true;
                    }
                }

            }
        }

        private void MoveSelectedRepeat(int jumps)
        {
            _repeats[SelectedIndex].IsSelected = false;
            // A selection moved past the last repeat is cleared rather than wrapped.
            if (_selectedIndex + jumps >= _repeatsToDisplayCount)
            {
                SelectedIndex = -1;
                return;
            }
            _repeats[_selectedIndex + jumps].IsSelected = true;
            SelectedIndex += jumps;
        }

        /// <summary>
        /// Clears the old selection marker before setting the new one, so at most one repeat is
        /// selected. The caller must pass an index inside Repeats.
        /// </summary>
        private void SetSelectedRepeat(int i)
        {
            if (_selectedIndex != -1)
            {
                _repeats[_selectedIndex].IsSelected = false;
                bool hadDefect = _repeats[_selectedIndex].HasDefect;
                _repeats[_selectedIndex].HasDefect = false;
                _repeats[_selectedIndex].HasDefect = hadDefect;
            }
        
            _repeats[i].IsSelected = true;
            _selectedIndex = i;
        }
        #endregion Methods

        #region Public_Methods
        
        internal void NewDefectRelToCameraPosition(long positionRelToCamera)
        {
            // first we worry about just the repeats array and the defect
            if (_actualMovedDistance < settings.QueueLength)
            {

                // While filling, the moved distance is below QueueLength, so this modulo is the
                // moved distance itself.
                double modRepeat = _actualMovedDistance % settings.QueueLength;

                // Scans from the farthest repeat down and marks only the first repeat whose
                // shifted start lies at or before the defect position. A position before every
                // repeat marks nothing.
                for (int i = _repeats.Length - 1; i >= 0; i--)
                {

                    double z = _repeats[i].DistanceToCamera - settings.QueueLength + modRepeat;
                    if (positionRelToCamera >= z)
                    {
                        _repeats[i].HasDefect = true;
                        return;
                    }
                }
            }
            else
            {
                if (_translationX == 0)
                {
                    _repeats[1].HasDefect = true;
                }
                else
                {
                    _repeats[0].HasDefect = true;
                }
            }
        }

        /// <summary>
        /// Same placement rules as NewDefectRelToCameraPosition, with the defect taken at the
        /// camera itself, which is position 0.
        /// </summary>
        public void NewDefectAtCurrentCameraPosition()
        {
            // first we worry about just the repeats array and the defect
            if (_actualMovedDistance < settings.QueueLength)
            {

                double modRepeat = _actualMovedDistance % settings.QueueLength;

                for (int i = _repeats.Length - 1; i >= 0; i--)
                {

                    double z = _repeats[i].DistanceToCamera - settings.QueueLength + modRepeat;
                    if (0 >= z)
                    {
                        _repeats[i].HasDefect = true;
                        return;
                    }
                }
            }
            else
            {
                if (_translationX == 0)
                {
                    _repeats[1].HasDefect = true;
                }
                else
                {
                    _repeats[0].HasDefect = true;
                }
            }
        }
        internal void NewDefectRelToTargetPosition(long positionRelToTargetPosition)
        {
        }

        internal void NewActualTargetPosition(long position)
        {
            // The step is measured against the last target position, so positions must arrive in
            // increasing order. A smaller value gives a negative jump.
            double jumped = position - _actualTargetPosition;

            // A move that crosses the end of the queue is split. The part up to QueueLength is
            // booked first and TranslationX is pinned to one repeat width left. Only the remainder
            // then goes through RepeatMove, so the array switches from filling to scrolling at the
            // queue boundary.
            if (_actualMovedDistance < settings.QueueLength &&
                _actualMovedDistance + jumped > settings.QueueLength)
            {
                TranslationX = -_scaledRepeatWidth;
                double  ammountPostedToEndOfQueue = settings.QueueLength - _actualMovedDistance;
                jumped -= ammountPostedToEndOfQueue;
                ActualMovedDistance += ammountPostedToEndOfQueue;
                ActualTargetPosition += ammountPostedToEndOfQueue;
            }

            // Whole repeats crossed become jumps and the remainder becomes pixels. With
            // RepeatLength 100, ScaledRepeatWidth 80 and jumped 250, j is 2 and xDbl is (50 * 80)
            // / 100 = 40.
            int j = (int)(jumped / settings.RepeatLength);
            double xDbl = ((jumped % settings.RepeatLength) * _scaledRepeatWidth) / settings.RepeatLength;
            int x = (int)xDbl;
            // Fractional pixels dropped by the int cast build up in buffer. Once they pass 1, one
            // extra pixel is paid out, so the scroll does not fall behind the real web over many
            // small moves.
            buffer += xDbl - x;
            if (buffer > 1)
            {
                buffer--;
                x++;
            }
            RepeatMove(j, x);

            ActualMovedDistance += jumped;
            ActualTargetPosition += jumped;

            // Once the queue is full and the moved distance lands exactly on a repeat boundary,
            // the array snaps back to one repeat width left. This stops pixel rounding from
            // drifting. The exact double modulo check only hits when the distances stay whole
            // multiples of RepeatLength.
            if (_actualMovedDistance >= settings.QueueLength && _actualMovedDistance % settings.RepeatLength == 0)
            {
                TranslationX = -_scaledRepeatWidth;
            }
        }

        /// <summary>
        /// Advances the queue by exactly one RepeatLength, using the same split-at-queue-end and
        /// pixel-buffer steps as the overload that takes a position.
        /// </summary>
        internal void NewActualTargetPosition()
        {
            double jumped = settings.RepeatLength;

            if (_actualMovedDistance < settings.QueueLength &&
                _actualMovedDistance + jumped > settings.QueueLength)
            {
                TranslationX = -_scaledRepeatWidth;
                double ammountPostedToEndOfQueue = settings.QueueLength - _actualMovedDistance;
                jumped -= ammountPostedToEndOfQueue;
                ActualMovedDistance += ammountPostedToEndOfQueue;
                ActualTargetPosition += ammountPostedToEndOfQueue;
            }

            int j = (int)(jumped / settings.RepeatLength);
            // Unlike the overload above, the remainder is cast to int before scaling, so a
            // fractional remainder adds no pixels here.
            double xDbl = ((int)(jumped%settings.RepeatLength) * _scaledRepeatWidth) / settings.RepeatLength;
            int x = (int)xDbl;
            buffer += xDbl - x;
            if (buffer > 1)
            {
                buffer--;
                x++;
            }
            RepeatMove(j, x);

            ActualMovedDistance += jumped;
            ActualTargetPosition += jumped;

            if (_actualMovedDistance >= settings.QueueLength && _actualMovedDistance % settings.RepeatLength == 0)
            {
                TranslationX = -_scaledRepeatWidth;
            }
        }


        
        /// <summary>
        /// Returns the web position of the repeat with this index and makes it the selected one.
        /// While filling, the camera distance is shifted back by CameraToTarget. Once full, the
        /// repeat's stored target distance plus the progress inside the current repeat is used.
        /// </summary>
        internal double ComputeTargetPositionFromId(int id)
        {
            double targetPos;
            double modMov = _actualMovedDistance % (settings.QueueLength);
            if (_actualMovedDistance < settings.QueueLength)
            {
                targetPos = _repeats[id].DistanceToCamera - settings.QueueLength + modMov;
                // CameraToTarget is truncated to a whole number here, as it is in the
                // CameraToTarget property.
                targetPos -= (int)settings.CameraToTarget;
            }
            else
            {
                targetPos = _repeats[id].DistanceToTargetPosition + (_actualMovedDistance % settings.RepeatLength);
            }

            SetSelectedRepeat(id);

            return targetPos;
        }
        #endregion Public_Methods

        #region Signals

        public void InsertSignal(long aCurrentCameraPosition, long aPosition, long aDataLinePrev, int aRegXPrev, long aDataLine, int aRegX, int aRegY, double aRegQuality)
        {
            errors.InsertSignal(aCurrentCameraPosition, aPosition, aDataLinePrev, aRegXPrev, aDataLine, aRegX, aRegY, aRegQuality);
        }

#endregion
    }



}
