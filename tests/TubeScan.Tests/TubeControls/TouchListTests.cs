/*
 * Drives a custom list box with raw Windows mouse messages, as a finger would, to check that a
 * drag scrolls without selecting and that a tap selects.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TubeControls;
using Xunit;

namespace TubeScan.Tests.Controls
{
    public class TouchListTests
    {
        /// <summary>
        /// The list as a finger works it: the mouse messages of a press, a move and a release.
        /// </summary>
        private class FingerList : nqCustomListBox
        {
            /// <summary>
            /// Packs x into the low and y into the high 16 bits of lParam, as mouse messages carry
            /// the point; 0x0201, 0x0202 and 0x0200 are button-down, button-up and mouse-move.
            /// </summary>
            public void Finger(int message, int x, int y)
            {
                var m = Message.Create(Handle, message, IntPtr.Zero, (IntPtr)((y << 16) | (x & 0xFFFF)));
                WndProc(ref m);
            }

            public void Tap(int x, int y)
            {
                Finger(0x0201, x, y);
                Finger(0x0202, x, y);
            }
        }

        [Fact]
        public void ADragScrollsWithoutSelectingAndATapSelects()
        {
            using (var form = new Form())
            using (var list = new FingerList { IntegralHeight = false, ItemHeight = 20, Height = 100, Width = 100 })
            {
                list.Items.AddRange(Enumerable.Range(0, 50).Select(i => (object)i.ToString()).ToArray());
                form.Controls.Add(list);
                form.Show();

                // Dragging from y 70 to y 10 moves 60 px, which is three rows of 20, so TopIndex
                // becomes 3. The later tap at y 30 hits visible row 1, which is item 3 + 1, "4".
                list.Finger(0x0201, 10, 70);
                list.Finger(0x0200, 10, 30);
                list.Finger(0x0200, 10, 10);
                list.Finger(0x0202, 10, 10);
                Assert.Equal(3, list.TopIndex);
                Assert.Equal(-1, list.SelectedIndex);

                list.Tap(10, 30);
                Assert.Equal("4", list.SelectedItem);
            }
        }
    }
}
