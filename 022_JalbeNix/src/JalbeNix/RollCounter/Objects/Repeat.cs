/*
 * Records the inspection outcome of one repeat. Lane and image defect data are delegated to a
 * Lanes object, while per-zone measurement results are kept here in a fixed-size array sized from
 * the distance-monitoring settings. SetInspectionResult marks the repeat inspected. Until then,
 * and again after Reset, the queries answer for a not-inspected repeat, returning either the full
 * label or image count or the defectForNotInspected flag. Measurement defects are added separately
 * through AddMeasurementResults and make IsDefective true when measurementAsDefect is set. Reset
 * clears both parts so the instance can be reused.
 */
using System;
using System.Diagnostics;
using TubeContracts.Inspection.RollCounter;
using JalbeNix.ServiceRegistry;
using TubeContracts.Enums;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using System.Runtime.CompilerServices;
using JalbeNix.Utils;
using System.Linq.Expressions;
using TubeContracts.Inspection;

namespace JalbeNix.RollCounter.Objects
{
    [DebuggerDisplay("Inspected: {Inspected}")]
    class Repeat : IRepeat
    {
        Lanes m_Lanes = new Lanes();

        public Repeat()
        {
            // The settings entry must be an IDistanceMonitoringSettings. Its maximum zone count
            // becomes the array length, which bounds every zone index used by
            // AddMeasurementResults.
            var settings = ServiceExtensions.Settings[SettingsType.DistanceMonitoringSettings] as IDistanceMonitoringSettings;
            MeasurementDefects = new (double differenceInPixel, int error)[settings.MaximumNumberOfZonesAllowed];
        }


        public bool Inspected { get; private set; }

        public int ImageCount => m_Lanes.ImageCount;

        public int ImageCountPerLane => m_Lanes.ImageCountPerLane;
        public int LabelCount => m_Lanes.LabelCount;

        public int MeasurementDefectCount { get; private set; }

        public (double measuredDistance, int reticleId)[] MeasurementDefects { get; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool LaneInspected(int lane) => (m_Lanes.LaneNotInspectedMask & (1 << lane)) == 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsDefective(LaneDefectSize size, bool defectForNotInspected, bool measurementAsDefect)
        {
            // Before any inspection result, the caller's flag alone decides, and measurements are
            // not consulted.
            if (!Inspected)
                return defectForNotInspected;
            return m_Lanes.HasDefect(size, defectForNotInspected) || (measurementAsDefect && HasMeasurementDefect);
        }
        public bool HasMeasurementDefect => MeasurementDefectCount > 0;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetInspectionResult(
            LaneDefectSize[] laneDefects, 
            int images,
            int lanes,
            ref uint laneDefectMask,
            int[,] inspectionResults,
            bool[] laneStates,
            bool[] imageLineDefectDetected
        )
        {
            Inspected = true;

            m_Lanes.SetInspectionResult(
                laneDefects, 
                images,
                lanes,
                ref laneDefectMask, 
                inspectionResults, 
                laneStates,
                imageLineDefectDetected);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetNotInspected(int images, int lanes, uint lanesNotInspectedMask)
        {
            // Lanes.SetNotInspected takes the lane count first, so the arguments are passed in the
            // reverse of this method's order.
            m_Lanes.SetNotInspected(lanes, images, lanesNotInspectedMask);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void AddMeasurementResults(IMeasurementResult[] results)
        {
            // Index i is the zone id, so results longer than MeasurementDefects would index past
            // its end.
            for (int i = 0; i < results.GetLength(0); i++)
            {
                IMeasurementResult result = results[i];
                // A missing result stores NaN and error -1 and is not counted. Every non-null
                // entry counts whatever its values, and the count keeps growing across calls until
                // Reset.
                if (result == null)
                    this.SetMeasurementDefect(i, double.NaN, -1);
                else
                {
                    this.SetMeasurementDefect(i, result.DifferenceInMillimeter, (int)result.MeasurementError);
                    MeasurementDefectCount++;
                }
            }
        }
        private void SetMeasurementDefect(int zoneId, double result, int errorCode)
        {
            // Array elements of a value tuple are variables, so these field writes change the
            // stored entry in place.
            MeasurementDefects[zoneId].measuredDistance = result;
            this.MeasurementDefects[zoneId].reticleId = errorCode;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetDefectiveLabelCount(LaneDefectSize size = LaneDefectSize.EdgeDefect, bool defectForNotInspected = false)
        {
            // A repeat without results counts every label as defective only when the caller asks
            // for that; otherwise the lanes answer.
            if (defectForNotInspected && !Inspected)
                return m_Lanes.LabelCount;

            return m_Lanes.GetDefectiveLabelCount(size, defectForNotInspected);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetDefectiveImageCount(LaneDefectSize size = LaneDefectSize.EdgeDefect, bool defectForNotInspected = false)
        {
            if (defectForNotInspected && !Inspected)
                return m_Lanes.ImageCount;

            return m_Lanes.GetDefectiveImageCount(size, defectForNotInspected);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetNotInspectedLabelCount()
        {
            // Without an inspection result every label counts as not inspected, even if
            // SetNotInspected has set a lane mask.
            if (!Inspected)
                return m_Lanes.LabelCount;

            return m_Lanes.NotInspectedLabelCount;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetNotInspectedImageCount()
        {
            if (!Inspected)
                return m_Lanes.ImageCount;

            return m_Lanes.NotInspectedImageCount;
        }
        internal int GetNotInspectedImageCountOfLane(int lane)
        {
            if (!Inspected)
                return m_Lanes.ImageCountPerLane;

            return m_Lanes.NotInspectedImageCountOfLane(lane);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int imageID, int lane, LaneDefectSize size)[] GetDefects(LaneDefectSize? sizeFilter)
        {
            return m_Lanes.GetDefects(sizeFilter);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetDefectiveImageCountPerLane(
            int laneID,
            bool inspectionOffAsDefect,
            LaneDefectSize sizeFilter)
        {
            if (!Inspected & inspectionOffAsDefect)
                return m_Lanes.ImageCountPerLane;

            return m_Lanes.GetDefectiveImageCountPerLane(laneID, inspectionOffAsDefect, sizeFilter);
        }

        internal int GetDefectiveImageCountOfSize(LaneDefectSize size) => m_Lanes.GetDefectiveImageCountOfSize(size);
        internal int GetDefectiveImageCountOfLaneOfSize(int lane, LaneDefectSize size) => m_Lanes.GetDefectiveImageCountOfLaneOfSize(lane, size);


       

        [DebuggerStepThrough]
        internal void Reset()
        {
            // Clears the measurement values and their count, so a reused repeat starts without
            // measurement defects.
            Array.Clear(MeasurementDefects, 0, MeasurementDefects.Length);
            MeasurementDefectCount = 0;
            // Clearing Inspected makes the queries report the repeat as not inspected again until
            // the next SetInspectionResult.
            Inspected = false;
            m_Lanes.Reset();
        }
    }
}
