/*
 * Keeps lane divider positions, in reference-image coordinates, in
 * GD.Settings.LaneDividerPositionsOnReferenceImage as a list of 21 entries, where 0 marks a
 * position still to be derived from the on-screen lanes. Update fills each zero entry from the
 * screen position divided by the window scale width. SetAccuratePosition and ResetAccuratePosition
 * overwrite single entries, and Invalidate zeroes every entry and refills them. Initialize and
 * Update return early while the scale width is exactly 1f, and the access check rebuilds the list
 * when it does not hold 21 entries.
 */
using Brilato.Core;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeScan
{
    class LaneDividerMap
    {
        /// <summary>
        /// Resolved once when the singleton is created, then read for NumberOfLanes on every
        /// Update.
        /// </summary>
        private IRollSettings m_RollSettings = Settings[SettingsType.RollSettings] as IRollSettings;
        private static LaneDividerMap instance;

        public static LaneDividerMap Instance => instance ?? (instance = new LaneDividerMap());

        private bool NotReady => GD.Settings.UserControlWindowScaleWidth == 1f;

        public void Initialize()
        {
            if (NotReady)
                return;

            InitLaneDividerPositions();
            Update();
        }

        private void InitLaneDividerPositions()
        {
            // A list with fewer than 20 entries is discarded, and an empty one is then refilled
            // with 21 zeros (indices 0 to 20).
            if (GD.Settings.LaneDividerPositionsOnReferenceImage.Count < 20)
                GD.Settings.LaneDividerPositionsOnReferenceImage.Clear();

            if (GD.Settings.LaneDividerPositionsOnReferenceImage.Count == 0)
            {
                for (int i = 0; i <= 20; i++)
                    GD.Settings.LaneDividerPositionsOnReferenceImage.Add(0);
            }
        }

        public void SetAccuratePosition(int laneIndex, double position)
        {
            CheckAccess();
            GD.Settings.LaneDividerPositionsOnReferenceImage[laneIndex] = position;
        }

        public void ResetAccuratePosition(int laneIndex)
        {
            // 0 is the marker for an unset position, so the next Update recomputes this divider
            // from the screen.
            SetAccuratePosition(laneIndex, 0.0);
        }

        public void Update()
        {
            if (NotReady)
                return;

            // skipUpdate stops CheckAccess from calling back into Update from inside Update.
            CheckAccess(true);
            // The loop runs to NumberOfLanes inclusive, because N lanes have N+1 dividers and the
            // last one is the right boundary. NumberOfLanes must therefore stay below the list's
            // count.
            for (int laneDividerIndex = 0; laneDividerIndex <= m_RollSettings.NumberOfLanes; laneDividerIndex++)
                SetImagePos(laneDividerIndex);
        }

        public double GetAccuratePosition(int laneIndex)
        {
            CheckAccess();
            return GD.Settings.LaneDividerPositionsOnReferenceImage[laneIndex];
        }

        public void Invalidate()
        {
            Clear();
            Update();
        }

        public void Clear()
        {
            for (int index = 0; index < GD.Settings.LaneDividerPositionsOnReferenceImage.Count; index++)
                GD.Settings.LaneDividerPositionsOnReferenceImage[index] = 0;
        }

        private void SetImagePos(int index)
        {
            // Nonzero positions, including those set through SetAccuratePosition, are kept.
            if (GD.Settings.LaneDividerPositionsOnReferenceImage[index] != 0)
                return;

            int dividerPosition = index == m_RollSettings.NumberOfLanes ? GD.Settings.RightLaneBoundary : GD.Settings.Lanes[index].left_pos;
            GD.Settings.LaneDividerPositionsOnReferenceImage[index] = ScreenToImageCoordinate(dividerPosition);
        }

        private void CheckAccess(bool skipUpdate = false)
        {
            if (GD.Settings.LaneDividerPositionsOnReferenceImage.Count == 21)
                return;

            InitLaneDividerPositions();
            if (!skipUpdate)
                Update();
        }

        private double ScreenToImageCoordinate(int screenPosition)
        {
            // Example: screen position 300 with a scale width of 0.5 gives 600 on the reference
            // image.
            return screenPosition / GD.Settings.UserControlWindowScaleWidth;
        }
    }
}
