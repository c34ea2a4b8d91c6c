using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using AuxiliaryFunctions;

namespace TubePDFHistory
{
    //History of defects and repeats of one roll
    public class PdfRollDefectHistory
    {
        //Status codes for each roll matrix field (label line, lane)
        public enum RollDefectTypes
        {
            //Inspection for this lane is disabled; wider areas are covered by one label line but several consecutive label lines can have a different status
            InspectionDisabled,
            //The status for lane n didnt match during a inspection for this lane (lanes are enabled by default); parallel lines can have almost every status
            LaneDisabled,
            //this status should never happen
            InvalidLabelLineRequested,
            //Everything o.k.; example: a repeat was successfully matched (synchronised) to a pre-scanned PDF page
            NoDefect,
            //report problems of one or several lanes (image evaluation detected a defect or "Texture matching" didnt match the rolls texture or no reference texture available); parallel lines can have almost every status.
            Defect
        }
        /// <summary>
        /// Indexed [labelLine, laneID]; cells start as InspectionDisabled, the first enum value, so
        /// unset lines read as disabled until Set writes them.
        /// </summary>
        private RollDefectTypes[,] rollDefectMatrix = null;

        //represents an interval of failure
        public struct RollDefectInterval
        {
            public int Start;
            public int Stop;
            /// <summary>
            /// Stop is inclusive, so an interval from 4 to 7 has Length 7 + 1 - 4 = 4.
            /// </summary>
            public int Length { get { return Stop + 1 - Start; } }
        }

        public struct MeasurementDefect
        {
            public double Result;
            public int ErrorCode;
        }
        /// <summary>
        /// Indexed [repeat][zone]; stays null unless measurement zones were requested, and then
        /// every measurement call would throw.
        /// </summary>
        private MeasurementDefect[][] measurementDefects;
        private int[] labelCounterOfLane;      //counts the total amount of inspected repeats per lane
        private int[] defectiveLabelCounterOfLane; //counts the total amount of defective repeats per lane
        private int maxNumberOfMeasurementZonesPerRepeat = 0;

        //number of supported repeats
        private int maxNumberOfRepeats;
        public PdfRollDefectHistory(int maxNumberOfLabelLinesPerRoll, int maxNumberOfLanes, int maxNumberOfRepeats = 250000, int maxNumberOfMeasurementZonesPerRepeat = 0)
        {
            // Rows are label lines and columns are lanes; Set and GetRollDefectIntervals ignore
            // lines at or beyond the row count.
            rollDefectMatrix = (RollDefectTypes[,])Memory.CreateArrayAndForceMemoryAllocation(typeof(RollDefectTypes), new int [] { maxNumberOfLabelLinesPerRoll, maxNumberOfLanes });
            
            labelCounterOfLane = new int[maxNumberOfLanes];
            defectiveLabelCounterOfLane = new int[maxNumberOfLanes];
            this.maxNumberOfMeasurementZonesPerRepeat = maxNumberOfMeasurementZonesPerRepeat;
            this.maxNumberOfRepeats = maxNumberOfRepeats;
            if (maxNumberOfMeasurementZonesPerRepeat > 0)
            {
                // One row per supported repeat is allocated up front, e.g. 250000 repeats times 4
                // zones gives a million entries.
                CreateMeasurementDefectBuffer(maxNumberOfRepeats);
            }
        }

        private void CreateMeasurementDefectBuffer(int maxNumberOfRepeats)
        {
            measurementDefects = new MeasurementDefect[maxNumberOfRepeats][];
            Stopwatch sw = new Stopwatch();
            sw.Start();
            for (int i=0; i<measurementDefects.Length; ++i)
            {
                measurementDefects[i] = new MeasurementDefect[maxNumberOfMeasurementZonesPerRepeat];
            }
            sw.Stop();
            Trace.WriteLine(string.Format("CreateMeasurementDefectBuffer required {0:0.0000} ms", sw.Elapsed.TotalMilliseconds));
        }

        private void ClearMeasurementDefectBuffer()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            for (int i=0; i<measurementDefects.Length; ++i)
            {
                // Only the zone entries are reset; the per-repeat arrays are kept for reuse.
                Array.Clear(measurementDefects[i], 0, maxNumberOfMeasurementZonesPerRepeat);
            }
            sw.Stop();
            Trace.WriteLine(string.Format("ClearMeasurementDefectBuffer required {0:0.0000} ms", sw.Elapsed.TotalMilliseconds));
        }

        //number of repeats
        //each repeat can owns more than one label-line (each line for each lane)
        public int RepeatCounterTotal { get; private set; } = 0;
        public int DefectiveRepeatCounterTotal { get; private set; } = 0;
        public int GoodRepeatCounterTotal { get { return RepeatCounterTotal - DefectiveRepeatCounterTotal; } }

        //number of image lines (in fact, number of label-lines) per lane
        public int LabelLineCounter { get; private set; } = 0;

        //number of inspected labels (repeat counter multiplied by the number of lanes)
        public int LabelCounterTotal { get; private set; } = 0;
        public int DefectiveLabelCounterTotal { get; private set; } = 0;
        public int GoodLabelCounterTotal { get { return LabelCounterTotal - DefectiveLabelCounterTotal; } }
        /// <summary>
        /// Holds the repeat that was last counted as defective, so several defective lines or lanes
        /// in one repeat count it only once; -1 means none yet.
        /// </summary>
        private int lastDefectiveRepeat = -1;
        public int MeasurementDefectCounter { get; set; } = 0;
        //returns the defect status for a specific label line/lane
        public RollDefectTypes Get(int labelLine, int laneID)
        {
            // Only the upper line bound is checked; a negative line or an out-of-range lane
            // throws.
            if (labelLine < rollDefectMatrix.GetLength(0))
            {
                return rollDefectMatrix[labelLine, laneID];
            }
            else
            {
                return RollDefectTypes.InvalidLabelLineRequested;
            }
        }

        public MeasurementDefect[] GetMeasurementDefects(int repeat)
        {
            // The returned array is the stored buffer itself, so writes to it change the history.
            return measurementDefects[repeat];
        }

        //sets the defect status for a specific label line/lane
        public void Set(int imageNumberWithinCurrentRepeat, int laneID, RollDefectTypes rollDefectType)
        {
            // The line is relative to the current repeat; LabelLineCounter only advances in
            // IncrementRepeatAndLabelCounters, so Set must come before that call for the same
            // repeat.
            int labelLine = LabelLineCounter + imageNumberWithinCurrentRepeat;
            if (labelLine < rollDefectMatrix.GetLength(0))
            {
                rollDefectMatrix[labelLine, laneID] = rollDefectType;
                // Each Defect write adds to the label counters, so setting the same cell to Defect
                // twice counts it twice.
                if (rollDefectType == RollDefectTypes.Defect)
                {
                    DefectiveLabelCounterTotal++;
                    defectiveLabelCounterOfLane[laneID]++;
                    if (RepeatCounterTotal != lastDefectiveRepeat)
                    {
                        DefectiveRepeatCounterTotal++;
                        lastDefectiveRepeat = RepeatCounterTotal;
                    }
                }
            }
        }

        public void SetMeasurementDefect(int zoneId, double result, int errorCode)
        {
            // Written to the repeat currently being filled, so this must come before the repeat
            // counter is incremented.
            measurementDefects[RepeatCounterTotal][zoneId].Result = result;
            measurementDefects[RepeatCounterTotal][zoneId].ErrorCode = errorCode;
        }

        //increments RepeatCounter, RollDefControl.LabelLineCounter, RollDefControl.LabelCounter
        public bool IncrementRepeatAndLabelCounters(int numberOfImagesPerRepeat, int[] activeLanes, bool incrementBadCounters)        
        {
            // The last repeat slot is never advanced into, so RepeatCounterTotal stays below
            // maxNumberOfRepeats and remains a valid index into measurementDefects; returns false
            // with no counter changed.
            if (RepeatCounterTotal+1 >= maxNumberOfRepeats) { return false; }
            RepeatCounterTotal++;
            LabelLineCounter += numberOfImagesPerRepeat;
            if (incrementBadCounters)
            {
                // This is added on top of any defective count Set already made for this repeat.
                DefectiveRepeatCounterTotal++;
            }
            foreach (int laneID in activeLanes)
            {
                labelCounterOfLane[laneID] += numberOfImagesPerRepeat;
                // The total grows once per active lane, e.g. 3 lanes with 2 images per repeat add
                // 6 labels.
                LabelCounterTotal += numberOfImagesPerRepeat;
                if (incrementBadCounters)
                {
                    DefectiveLabelCounterTotal += numberOfImagesPerRepeat;
                }
            }
            return true;
        }

        public void Clear()
        {
            RepeatCounterTotal = 0;
            DefectiveRepeatCounterTotal = 0;
            LabelLineCounter = 0;
            LabelCounterTotal = 0;
            DefectiveLabelCounterTotal = 0;
            lastDefectiveRepeat = -1;
            MeasurementDefectCounter = 0;
            // Clearing sets every cell back to InspectionDisabled, the zero value.
            Array.Clear(rollDefectMatrix, 0, rollDefectMatrix.Length);
            Array.Clear(labelCounterOfLane, 0, labelCounterOfLane.Length);
            Array.Clear(defectiveLabelCounterOfLane, 0, defectiveLabelCounterOfLane.Length);
            if (measurementDefects != null)
            {
                ClearMeasurementDefectBuffer();
            }
        }

        public void CopyFrom(PdfRollDefectHistory from)
        {
            RepeatCounterTotal = from.RepeatCounterTotal;
            DefectiveRepeatCounterTotal = from.DefectiveRepeatCounterTotal;
            LabelLineCounter = from.LabelLineCounter;
            LabelCounterTotal = from.LabelCounterTotal;
            DefectiveLabelCounterTotal = from.DefectiveLabelCounterTotal;
            lastDefectiveRepeat = from.lastDefectiveRepeat;
            MeasurementDefectCounter = from.MeasurementDefectCounter;
            // Both histories need the same dimensions; a smaller source throws.
            Array.Copy(from.rollDefectMatrix, rollDefectMatrix, rollDefectMatrix.Length);
            Array.Copy(from.labelCounterOfLane, labelCounterOfLane, labelCounterOfLane.Length);
            Array.Copy(from.defectiveLabelCounterOfLane, defectiveLabelCounterOfLane, defectiveLabelCounterOfLane.Length);
            if (measurementDefects != null)
            {
                // The zone entries are copied row by row, so each history keeps its own
                // per-repeat zone arrays.
                for (int i = 0; i < measurementDefects.Length; ++i)
                {
                    Array.Copy(from.measurementDefects[i], measurementDefects[i], measurementDefects[i].Length);
                }
            }
        }

        public int GetLabelCounterOfLane(int laneID)
        {
            return labelCounterOfLane[laneID];
        }

        public int GetDefectiveLabelCounterOfLane(int laneID)
        {
            return defectiveLabelCounterOfLane[laneID];
        }       

        //returns an array of rollDefectIntervals; the array is filled with all roll-defect interval; these failures have the type rollDefectType and refer the specified lane ID
        public RollDefectInterval[] GetRollDefectIntervals(RollDefectTypes rollDefectType, int laneID)
        {
            //begin identification of the defect intervals of the specified lane and with the specifed failureFlag
            //make intervals
            //a lane example    
            //0 0 0 0 1 1 1 1 0 0 0 1 0 0 0 0 0 0 1 0 0 0	
            List<RollDefectInterval> rollDefectIntervals = new List<RollDefectInterval>(); //defect interval list
            //loop over labelLine counter
            int labelLine = 0;
            // Only lines up to LabelLineCounter are scanned, so lines written ahead of the current
            // repeat are not part of any interval.
            while((labelLine < LabelLineCounter) && (labelLine < rollDefectMatrix.GetLength(0)))
            {
                if (rollDefectMatrix[labelLine, laneID] == rollDefectType)
                {
                    //new defect interval found; begin of defect interval detected
                    RollDefectInterval rf = new RollDefectInterval();//defect interval
                    rf.Start = labelLine;//set begin label counter
                    do
                    {
                        labelLine++;
                    } while ((labelLine < LabelLineCounter) && (labelLine < rollDefectMatrix.GetLength(0)) && (rollDefectMatrix[labelLine, laneID] == rollDefectType));
                    // Stop is set to the last matching line, so it is inclusive.
                    rf.Stop = labelLine - 1;//set end label counter
                    rollDefectIntervals.Add(rf);//write defect interval into the list
                }
                else
                {
                    labelLine++;
                }
            }
            return rollDefectIntervals.ToArray();
        }
    }
}
