/*
 * Checks DrawingLineInfo, which wraps a LineStruct of two end points and a stroke width, and
 * ZoomArea, which keeps the visible part of an image as fractions of its size. The line tests
 * cover the end squares, shifting and a half-turn rotation. The zoom tests cover stepping between
 * the whole image and a maximum factor, and keeping the area on the image while it moves.
 */
using System.Drawing;
using ImageUI;
using ImageUI.ImageAdjuster;
using Xunit;

namespace TubeScan.Tests.ImageUI
{
    /// <summary>
    /// The lines the zone editor reports for the zone pixel map, and the zoom area of the image
    /// adjuster.
    /// </summary>
    public class DrawingLineInfoTests
    {
        [Fact]
        public void TheEndSquaresHaveTheStrokeWidthAroundTheEndsAndAtLeastOnePixel()
        {
            var info = new DrawingLineInfo(new LineStruct(new Point(10, 20), new Point(30, 40), 5));
            // A stroke of 5 gives 5×5 squares whose corner is the end point less 2 on each axis,
            // for example (10−2, 20−2) = (8,18).
            Assert.Equal(new Rectangle(8, 18, 5, 5), info.R1);
            Assert.Equal(new Rectangle(28, 38, 5, 5), info.R2);

            var thin = new DrawingLineInfo(new LineStruct(new Point(3, 4), new Point(3, 4), 0.2));
            // A stroke of 0.2 still gives a 1×1 square, placed on the end point itself.
            Assert.Equal(new Rectangle(3, 4, 1, 1), thin.R1);
        }

        [Fact]
        public void AnOffsetMovesBothEndsAndKeepsTheStroke()
        {
            var info = new DrawingLineInfo(new LineStruct(new Point(1, 2), new Point(3, 4), 7));
            info.AddOffsetToLine(new Point(300, 0));
            Assert.Equal(new Point(301, 2), info.P1);
            Assert.Equal(new Point(303, 4), info.P2);
            Assert.Equal(7, info.StrokeThickness);
        }

        [Fact]
        public void RotatingTurnsTheLineHalfWayRoundWithinTheImage()
        {
            var info = new DrawingLineInfo(new LineStruct(new Point(320, 40), new Point(100, 700), 3));
            DrawingLineInfo rotated = info.Rotate(1000, 800);
            // Each point is mirrored through the image size: (1000−320, 800−40) = (680,760) and
            // (1000−100, 800−700) = (900,100).
            Assert.Equal(new Point(680, 760), rotated.Line.P1);
            Assert.Equal(new Point(900, 100), rotated.Line.P2);
            Assert.Equal(3, rotated.StrokeThickness);
            // Rotate returns a new object, and the original keeps its points.
            Assert.Equal(new Point(320, 40), info.P1);
        }

        [Fact]
        public void ZoomingInShrinksTheAreaAroundItsCentreUpToTheMaximum()
        {
            var area = new ZoomArea { ZoomStep = 0.5, MaximumZoomFactor = 4 };
            area.Zoom(true);
            Assert.Equal(2, area.ZoomFactor);
            // A step of 0.5 halves the visible width and height, and centring that half gives left
            // and top of 0.25.
            Assert.Equal(0.25, area.Left, 6);
            Assert.Equal(0.25, area.Top, 6);
            area.Zoom(true);
            area.Zoom(true);
            // Further steps stop at MaximumZoomFactor, which is 4 here.
            Assert.Equal(4, area.ZoomFactor);
        }

        [Fact]
        public void ZoomingOutStopsAtTheWholeImageAndNullShowsItAtOnce()
        {
            var area = new ZoomArea { ZoomStep = 0.5 };
            area.Zoom(true);
            area.Zoom(false);
            // The second zoom out is already at the whole image and changes nothing.
            area.Zoom(false);
            Assert.Equal(1, area.ZoomFactor);
            area.Zoom(true);
            area.MoveBy(0.1, 0.1);
            // Null goes straight back to the whole image, whatever the current factor or position.
            area.Zoom(null);
            Assert.Equal(1, area.ZoomFactor);
            Assert.Equal(0, area.Left);
        }

        [Fact]
        public void TheAreaMovesOnlyAsFarAsItStaysOnTheImage()
        {
            var area = new ZoomArea { ZoomStep = 0.5 };
            area.Zoom(true);
            // At factor 2 the area is 0.5 wide, so left stops at 1 − 0.5 = 0.5, and the upward
            // move stops at 0.
            area.MoveBy(1, -1);
            Assert.Equal(0.5, area.Left, 6);
            Assert.Equal(0, area.Top, 6);
        }
    }
}
