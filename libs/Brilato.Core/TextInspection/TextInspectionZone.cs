using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Brilato.Core.ImageProcessing;
using Brilato.Core.Inspection;
using Native;

namespace Brilato.Core.TextInspection
{
    /// <summary>
    /// A secondary rectangle inspected as text: the reference in it is split at the grey value
    /// that best parts dark from bright (Otsu), the characters are the four-connected areas of
    /// the darker part (or the brighter one when it is the smaller), and their boxes are what the
    /// text inspection compares. Drawn as its frame with a box around every character.
    /// </summary>
    public class TextInspectionZone : EnhancedInspectionZoneBase
    {
        /// <summary>
        /// Smallest character in pixels; smaller areas are noise.
        /// </summary>
        public const int MinimumCharacterArea = 4;

        private static readonly int FrameColor = Color.Purple.ToArgb();
        private static readonly int CharacterColor = Color.Cyan.ToArgb();

        /// <summary>
        /// The boxes of the characters, in zone coordinates, left to right.
        /// </summary>
        private readonly IList<Rectangle> m_Characters;

        public TextInspectionZone(ExclusiveNativeBuffer reference, Rectangle zoneRect, WpfImage overlay)
            : base(reference, zoneRect)
        {
            m_Characters = FindCharacters();
            Draw(overlay);
        }

        protected override void DrawInto(ImagePointer target)
        {
            DrawFrame(target, new Rectangle(Point.Empty, ZoneRect.Size), FeatureDetection.GridLineThickness, FrameColor);
            foreach (Rectangle character in m_Characters)
            {
                Rectangle box = character;
                box.Inflate(FeatureDetection.GridLineThickness, FeatureDetection.GridLineThickness);
                DrawFrame(target, box, FeatureDetection.GridLineThickness, CharacterColor);
            }
        }

        private IList<Rectangle> FindCharacters()
        {
            int width = ZoneRect.Width, height = ZoneRect.Height;
            if (Gray.Length == 0)
            {
                return new List<Rectangle>();
            }
            byte threshold = OtsuThreshold(Gray);
            int dark = Gray.Count(g => g <= threshold);
            bool textIsDark = dark <= Gray.Length - dark;
            var isText = Gray.Select(g => textIsDark ? g <= threshold : g > threshold).ToArray();

            var characters = new List<Rectangle>();
            var seen = new bool[Gray.Length];
            var stack = new Stack<int>();
            for (int start = 0; start < Gray.Length; start++)
            {
                if (!isText[start] || seen[start])
                {
                    continue;
                }
                int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1, area = 0;
                seen[start] = true;
                stack.Push(start);
                while (stack.Count > 0)
                {
                    int i = stack.Pop();
                    int x = i % width, y = i / width;
                    area++;
                    left = System.Math.Min(left, x);
                    right = System.Math.Max(right, x);
                    top = System.Math.Min(top, y);
                    bottom = System.Math.Max(bottom, y);
                    foreach (int next in new[] { x > 0 ? i - 1 : -1, x < width - 1 ? i + 1 : -1, y > 0 ? i - width : -1, y < height - 1 ? i + width : -1 })
                    {
                        if (next >= 0 && isText[next] && !seen[next])
                        {
                            seen[next] = true;
                            stack.Push(next);
                        }
                    }
                }
                if (area >= MinimumCharacterArea)
                {
                    characters.Add(Rectangle.FromLTRB(left, top, right + 1, bottom + 1));
                }
            }
            return characters.OrderBy(c => c.X).ToList();
        }

        /// <summary>
        /// The grey value that parts the values into two groups of the largest between-group
        /// variance.
        /// </summary>
        private static byte OtsuThreshold(byte[] gray)
        {
            var histogram = new long[256];
            foreach (byte g in gray)
            {
                histogram[g]++;
            }
            double total = gray.Length, sum = 0;
            for (int i = 0; i < 256; i++)
            {
                sum += i * histogram[i];
            }
            double sumBelow = 0, countBelow = 0, best = -1;
            byte threshold = 127;
            for (int t = 0; t < 256; t++)
            {
                countBelow += histogram[t];
                if (countBelow == 0 || countBelow == total)
                {
                    continue;
                }
                sumBelow += t * histogram[t];
                double meanBelow = sumBelow / countBelow, meanAbove = (sum - sumBelow) / (total - countBelow);
                double between = countBelow * (total - countBelow) * (meanBelow - meanAbove) * (meanBelow - meanAbove);
                if (between > best)
                {
                    best = between;
                    threshold = (byte)t;
                }
            }
            return threshold;
        }
    }
}
