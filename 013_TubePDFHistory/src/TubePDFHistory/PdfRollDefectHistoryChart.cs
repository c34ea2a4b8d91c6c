/*
 * Draws one roll's defect history as a lane chart on a PDF page. The constructor passes the
 * history's LabelLineCounter to the base class as its entry count, so there is one chart row per
 * label line recorded so far. DrawPageContent first draws hatched rectangles for
 * InspectionDisabled intervals across the whole width. It then draws hatched rectangles for each
 * lane's LaneDisabled intervals, one lane wide. Last, it puts a filled symbol at every label line
 * and lane cell marked Defect. Label lines map to vertical positions through EntryHeight, and
 * lanes map to horizontal positions through laneSpace, both offset by PageOffset.
 */
using Brilato.Pdf;
using Brilato.Pdf.Charts;
using System.Drawing;

namespace TubePDFHistory
{
    public class PdfRollDefectHistoryChart : PdfLaneChart
    {
        internal PdfRollDefectHistory rollDefectHistory = null;
        /// <summary>
        /// The entry count is fixed here, but GetRollDefectIntervals reads the history's counter at
        /// draw time. Label lines added after construction can still get rectangles but are left
        /// out of the symbol loop.
        /// </summary>
        public PdfRollDefectHistoryChart(PdfPage aPage, double aPosX, double aPosY, double aWidth, double aHeight, int aLanesCount, PdfRollDefectHistory aRollDefectHistory) : base(aPage, aPosX, aPosY, aWidth, aHeight, aLanesCount, aRollDefectHistory.LabelLineCounter)
        {
            rollDefectHistory = aRollDefectHistory;
        }

        protected override void DrawPageContent(PdfPage pdfPage)
        {
            //paint image defects
            Color failureColor = Color.Black;
            Color laneDisabledColor = Color.LightGreen;
            float borderWidth = 0.25f;
            float symbolDiameter = 3;
            if (rollDefectHistory != null)
            {
                // draw the disabled areas
                PdfRollDefectHistory.RollDefectTypes inspectionDisabled = PdfRollDefectHistory.RollDefectTypes.InspectionDisabled;
                // Only lane 0 is scanned for InspectionDisabled. Each interval found there is
                // drawn across all lanes by AddInspectionDisabledRectangle.
                int laneId = 0;
                foreach (var intervals in rollDefectHistory.GetRollDefectIntervals(inspectionDisabled, laneId))
                {
                    AddInspectionDisabledRectangle(pdfPage, intervals, Color.Black, 0.25, 10);
                }
                // Each lane is scanned on its own, so a LaneDisabled interval shades only the
                // column of that lane.
                for (laneId = 0; laneId < lanesCount; laneId++)
                {
                    foreach (var intervals in rollDefectHistory.GetRollDefectIntervals(PdfRollDefectHistory.RollDefectTypes.LaneDisabled, laneId))
                    {
                        AddLaneDisabledRectangle(pdfPage, laneId, intervals, Color.Black, 0.25, 10);
                    }
                }
                //paint defects symbols
                for (int entry = 0; entry < entriesCount; entry++)
                {
                    for (laneId = 0; laneId < lanesCount; laneId++)
                    {
                        // Get returns InvalidLabelLineRequested for rows past the matrix size, so
                        // such entries draw no symbol.
                        if (rollDefectHistory.Get(entry, laneId) == PdfRollDefectHistory.RollDefectTypes.Defect)
                        {
                            AddSymbol(pdfPage, laneId, entry, symbolDiameter, borderWidth, failureColor, true);
                        }
                    }
                }

            }
            if (rollDefectHistory != null)
            {
                // draw the disabled areas
                PdfRollDefectHistory.RollDefectTypes inspectionDisabled = PdfRollDefectHistory.RollDefectTypes.InspectionDisabled;
                int laneId = 0;
                foreach (var intervals in rollDefectHistory.GetRollDefectIntervals(inspectionDisabled, laneId))
                {
                    AddInspectionDisabledRectangle(pdfPage, intervals, Color.Black, 0.25, 10);
                }
                for (laneId = 0; laneId < lanesCount; laneId++)
                {
                    foreach (var intervals in rollDefectHistory.GetRollDefectIntervals(PdfRollDefectHistory.RollDefectTypes.LaneDisabled, laneId))
                    {
                        AddLaneDisabledRectangle(pdfPage, laneId, intervals, Color.Black, 0.25, 10);
                    }
                }
                //paint defects symbols
                for (int entry = 0; entry < entriesCount; entry++)
                {
                    for (laneId = 0; laneId < lanesCount; laneId++)
                    {
                        if (rollDefectHistory.Get(entry, laneId) == PdfRollDefectHistory.RollDefectTypes.Defect)
                        {
                            AddSymbol(pdfPage, laneId, entry, symbolDiameter, borderWidth, failureColor, true);
                        }
                    }
                }

            }


        }

        private void AddLaneDisabledRectangle(PdfPage pdfPage, int laneID, PdfRollDefectHistory.RollDefectInterval laneDisabledInterval, Color borderColor, double borderWidth, int linePatternStepWidth)
        {
            // Example: laneID 2 with Start 10 and Stop 14 gives Length 5. The rectangle is then x
            // = PageOffset.X + 2 * laneSpace, y = PageOffset.Y + 10 * EntryHeight, width laneSpace
            // and height 5 * EntryHeight.
            RectangleF laneDisabledRectangle = new RectangleF(PageOffset.X + (laneID * laneSpace), PageOffset.Y + (laneDisabledInterval.Start * EntryHeight), laneSpace, laneDisabledInterval.Length * EntryHeight);
            // Draw linePattern (crossed) filled rectangle to indicate that failure detection is disabled for this lane
            AddLinePatternFilledRectangle(pdfPage, laneDisabledRectangle, borderColor, borderWidth, linePatternStepWidth);
        }

        private void AddInspectionDisabledRectangle(PdfPage pdfPage, PdfRollDefectHistory.RollDefectInterval inspectionDisabledInterval, Color borderColor, double borderWidth, int linePatternStepWidth)
        {
            // The vertical mapping is the same as for a lane rectangle, but x starts at
            // PageOffset.X and the width is lanesCount * laneSpace, so one rectangle covers every
            // lane.
            RectangleF laneDisabledRectangle = new RectangleF(PageOffset.X, PageOffset.Y + (inspectionDisabledInterval.Start * EntryHeight), lanesCount * laneSpace, inspectionDisabledInterval.Length * EntryHeight);
            AddLinePatternFilledRectangle(pdfPage, laneDisabledRectangle, borderColor, borderWidth, linePatternStepWidth);
        }
    }
}
