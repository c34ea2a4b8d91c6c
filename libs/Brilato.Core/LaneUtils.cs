using System;
using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Structs;

namespace Brilato.Core
{
    /// <summary>
    /// The lanes (GD.Settings.Lanes, in pixels of the main window) from the lane dividers a lane
    /// detection found on the reference.
    /// </summary>
    public static class LaneUtils
    {
        private const int LaneSlots = 21;
        private const int MaxLanes = 20;

        /// <summary>
        /// The lanes between the lane boundaries, divided at innerPositions (columns of the
        /// reference, turned into window pixels by UserControlWindowScaleWidth; those not inside
        /// the boundaries are left out), at most 20; the slots after the last lane stand on the
        /// right boundary without width. The lanes are enabled, or with retainLaneStates those
        /// that existed keep their state. repeatAutoDetection: the number of lanes changed, so
        /// the zones are to be found again; lanes1AutoMatrixDetectionRequested: one lane is left,
        /// for which a lane detection is asked.
        /// </summary>
        public static LANEstruc[] RecalculateUserLanes(List<int> innerPositions, out bool repeatAutoDetection, out bool lanes1AutoMatrixDetectionRequested, bool retainLaneStates)
        {
            LANEstruc[] old = GD.Settings.Lanes;
            int left = GD.Settings.LeftLaneBoundary;
            int right = GD.Settings.RightLaneBoundary;
            List<int> dividers = innerPositions
                .Select(p => (int)Math.Round(p * GD.Settings.UserControlWindowScaleWidth))
                .Where(p => p > left && p < right)
                .Distinct()
                .OrderBy(p => p)
                .Take(MaxLanes - 1)
                .ToList();

            int count = dividers.Count + 1;
            var lanes = new LANEstruc[LaneSlots];
            for (int i = 0; i < LaneSlots; i++)
            {
                lanes[i].left_pos = i == 0 ? left : i < count ? dividers[i - 1] : right;
                lanes[i].enabled = i < count && (!retainLaneStates || i >= old.Length || i >= OldLaneCount(old) || old[i].enabled);
            }
            for (int i = 0; i < LaneSlots - 1; i++)
            {
                lanes[i].width = lanes[i + 1].left_pos - lanes[i].left_pos;
            }

            repeatAutoDetection = count != OldLaneCount(old);
            lanes1AutoMatrixDetectionRequested = count == 1;
            return lanes;
        }

        /// <summary>
        /// Puts the lanes in use and sets the number of lanes of the roll settings to the lanes
        /// that have a width.
        /// </summary>
        public static void UpdateLanes(LANEstruc[] lanes)
        {
            GD.Settings.Lanes = lanes;
            if (ServiceExtensions.Settings?[SettingsType.RollSettings] is IRollSettings roll)
            {
                roll.NumberOfLanes = Math.Max(1, lanes.Count(l => l.width > 0));
            }
        }

        private static int OldLaneCount(LANEstruc[] lanes)
        {
            return Math.Max(1, lanes.Take(LaneSlots - 1).Count(l => l.width > 0));
        }
    }
}
