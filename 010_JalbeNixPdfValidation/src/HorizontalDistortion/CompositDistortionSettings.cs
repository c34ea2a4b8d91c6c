/*
 * Builds one distortion calibration for two cameras placed side by side, with the second camera's
 * pixels following the first camera's width. Each table is a list of (X, Y) points read by
 * LinearInterpolate. The second camera's undistortion curve is scaled to the first camera's
 * resolution and shifted to start where the first one ends. The two tables are then joined at the
 * seam, with an added first, middle and end point. Position tables are stitched the same way, and
 * the side whose absolute position is used keeps its values while the other side's Y values are
 * renumbered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JalbeNix.PdfValidation.HorizontalDistortion
{
    public class CompositDistortionSettings : IDistortionSettings
    {
        public bool Calibrated { get; set; }

        public bool Rotated { get; set; }
        public double Resolution { get; set; } = 0.111;
        public bool LeftToRight => MeasuredFromLeft;
        public Vector[] UndistortionVectors { get; private set; }
        public Vector[] DistortionVectors { get; private set; }
        public Vector[] PositionVectors { get; private set; }

        public int DistortedWidth { get; private set; }
        public int UndistortedWidth { get; private set; }
        public double AbsolutePos;
        public bool MeasuredFromLeft;

        public CompositDistortionSettings(DistortionSettings2 cam1, int cam1Padding, int cam1Width, DistortionSettings2 cam2, int cam2Padding, int cam2Width)
        {
            DistortedWidth = cam1Width + cam2Width;
            Resolution = cam1.Resolution;
            Rotated = cam1.Rotated;
            // Gives the first camera's undistorted value at its right edge, which becomes the Y
            // offset of the second curve.
            var offset = LinearInterpolation.LinearInterpolate(cam1Width, cam1.UndistortionVectors);
            // Converts the second camera's Y values into the first camera's units. With
            // resolutions 0.2 and 0.1, each Y is doubled.
            var cam2UndistortionVectorsScaled = cam2.UndistortionVectors.Select(v => v.ScaleY(cam2.Resolution / cam1.Resolution)).ToArray();
            var cam2UndistortionVectorsOffset = cam2UndistortionVectorsScaled.Select(v => v.Offset(cam1Width, offset)).ToArray();

            var first = new Vector(0.0, 0.0);
            var middle = new Vector(cam1Width, LinearInterpolation.LinearInterpolate(cam1Width, cam2UndistortionVectorsOffset));
            // The undistorted width is the stitched value at the last distorted pixel, rounded up.
            UndistortedWidth = (int) Math.Ceiling(LinearInterpolation.LinearInterpolate(cam1Width + cam2Width - 1, cam2UndistortionVectorsOffset));
            
            Vector last;
            double y = cam1Width + cam2Width - 1;
            // Steps past the last pixel, extrapolating when needed, until the curve reaches
            // UndistortedWidth, so the end point covers the whole rounded width.
            do
            {
                last = new Vector(y, LinearInterpolation.LinearInterpolate(y, cam2UndistortionVectorsOffset));
                y++;
            } while (last.Y < UndistortedWidth);
            

            var undistortionVectors = new List<Vector>();
            undistortionVectors.Add(first);
            // The strict comparisons drop table points that lie on the added seam and end points,
            // so no X value appears twice.
            undistortionVectors.AddRange(cam1.UndistortionVectors.Where(v => v.X > first.X && v.X < middle.X));
            undistortionVectors.Add(middle);
            undistortionVectors.AddRange(cam2UndistortionVectorsOffset.Where(v => v.X > middle.X && v.X < last.X));
            undistortionVectors.Add(last);
            UndistortionVectors = undistortionVectors.ToArray();
            // The inverse table swaps X and Y and is sorted by the new X, so it can be
            // interpolated in the other direction.
            DistortionVectors = UndistortionVectors.Select(v => new Vector(v.Y, v.X)).OrderBy(v => v.X).ToArray();

            var cam2OffsettedPositionVectors = cam2.PositionVectors.Select(v => v.Offset(cam1Width, 0.0)).ToArray();
            Vector[] leftVectors;
            Vector[] rightVectors;
            // When the second camera has an absolute position measured from the right, its
            // position table is kept and the first camera's points are renumbered. Otherwise the
            // first camera's table is kept.
            if (cam2.AbsolutePos >= 0 && !cam2.MeasuredFromLeft)
            {
                rightVectors = cam2OffsettedPositionVectors.Where(v => v.X >= cam1Width).ToArray();
                var counts = cam2OffsettedPositionVectors.Count(v => v.X < cam1Width);
                // Takes the first shifted second-camera point at or beyond the seam.
                var split = cam2OffsettedPositionVectors[counts];
                var referenceGap = Math.Abs(LinearInterpolation.LinearInterpolate(cam1Width, cam2OffsettedPositionVectors) - split.Y);
                var split2 = cam2OffsettedPositionVectors[counts > 0 ? counts - 1 : counts + 1];
                var delta = Math.Abs((split.X - split2.X) / 2);
                // The split sits half a point spacing before that point, but never beyond the
                // seam.
                var splitAt = Math.Min(cam1Width, split.X - delta);
                var check = cam1.PositionVectors.Where(v => v.X < splitAt).ToArray();
                var cam1Reference = LinearInterpolation.LinearInterpolate(cam1Width, cam1.PositionVectors);
                var positionGap = Math.Abs(cam1Reference - check.Last().Y);
                var stripeOffset = split.Y + 5;
                // Vector is a struct, so this writes into the filtered array. The point nearest
                // the seam gets split.Y + 5, and each earlier point gets one more stripe width.
                for (var j = 0; j < check.Length; j++)
                    check[check.Length - 1 - j].Y = stripeOffset + j * IDistortionSettingsExtensions.CALIBRATION_STRIPE_WIDTH;

                leftVectors = check;

                // Converts the second camera's absolute position into composite pixels, removing
                // its padding.
                AbsolutePos = cam1Width + cam2.AbsolutePos - cam2Padding;
                MeasuredFromLeft = false;
            }
            else
            {
                leftVectors = cam1.PositionVectors.Where(v => v.X < cam1Width).ToArray();
                // Gives the index of the last first-camera point left of the seam.
                var counts = cam1.PositionVectors.Count(v => v.X < cam1Width) - 1;
                var split = cam1.PositionVectors[counts];
                var referenceGap = Math.Abs(LinearInterpolation.LinearInterpolate(cam1Width, cam1.PositionVectors) - split.Y);
                var split2 = cam1.PositionVectors[counts > 0 ? counts - 1 : counts + 1];
                var delta = Math.Abs((split.X - split2.X) / 2);
                var splitAt = Math.Max(cam1Width, split.X + delta);
                var check = cam2OffsettedPositionVectors.Where(v => v.X > splitAt).ToArray();
                var tReference = LinearInterpolation.LinearInterpolate(cam1Width, cam2OffsettedPositionVectors);
                var tPosition = check.First().Y;
                var positionGap = Math.Abs(tReference - tPosition);
                var stripeOffset = split.Y + 5;
                // The second camera's points past the split get ascending values starting at
                // split.Y + 5, in steps of one stripe width.
                for (var j = 0; j < check.Length; j++)
                    check[j].Y = j * IDistortionSettingsExtensions.CALIBRATION_STRIPE_WIDTH + stripeOffset;

                rightVectors = check;

                // A negative absolute position on the first camera becomes 0.
                AbsolutePos = cam1.AbsolutePos >= 0 ? cam1.AbsolutePos - cam1Padding : 0.0;
                MeasuredFromLeft = true;
            }

            // first, middle and last are local struct copies, so giving them position values
            // leaves the undistortion table already built unchanged.
            first.Y = LinearInterpolation.LinearInterpolate(0.0, leftVectors);
            middle.Y = LinearInterpolation.LinearInterpolate(cam1Width, cam2.AbsolutePos >= 0 && !cam2.MeasuredFromLeft ? cam2OffsettedPositionVectors : cam1.PositionVectors);
            last.Y = LinearInterpolation.LinearInterpolate(cam1Width + cam2Width, rightVectors);

            var positionVectors = new List<Vector>();
            positionVectors.Add(first);
            positionVectors.AddRange(leftVectors.Where(v => v.X > first.X));
            positionVectors.Add(middle);
            positionVectors.AddRange(rightVectors.Where(v => v.X < last.X));
            positionVectors.Add(last);
            PositionVectors = positionVectors.ToArray();

            Calibrated = true;
        }
    }
}
