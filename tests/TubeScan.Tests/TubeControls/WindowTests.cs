/*
 * Tests the on-screen text keyboard and the nqForm base window by pressing keys as buttons found
 * by their text anywhere in the control tree. Modal display goes through static WindowHelper
 * hooks, which a test may set and Dispose always clears. The class belongs to WindowCollection, so
 * xUnit does not run it in parallel with the other classes of that collection, which matters
 * because the hooks are static. A window whose CanClose is false ignores Close and hides its close
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TubeControls;
using TubeForms;
using TubeScan.Tests.TubeForms;
using Xunit;

namespace TubeScan.Tests.Controls
{
    [Collection(nameof(WindowCollection))]
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Resets the static hooks after each test so that a handler left by one test cannot answer
        /// another test's modal call.
        /// </summary>
        public void Dispose()
        {
            WindowHelper.ShowModalFormHandler = null;
            WindowHelper.ShowModalCommonDialogHandler = null;
        }

        private static void PressKey(Form keyboard, string key)
        {
            // Clicks the first button whose text equals key; First throws if no button has that
            // text.
            Descendants(keyboard).OfType<Button>().First(b => b.Text == key).PerformClick();
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Walks the tree depth-first and yields each control before its own children.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        [Fact]
        public void TextKeyboardTextIsTheTextTypedAndFollowsEveryKey()
        {
            using (var keyboard = new nqTextKeyboard())
            {
                keyboard.Show();
                keyboard.Text = "ab";
                var seen = new List<string>();
                // Subscribed after "ab" is set, so only key presses are recorded. Clear gives "",
                // Shift changes no text and raises nothing, and X adds "X".
                keyboard.TextChanged += (s, e) => seen.Add(keyboard.Text);

                PressKey(keyboard, "Clear");
                PressKey(keyboard, "Shift");
                PressKey(keyboard, "X");

                Assert.Equal(new[] { "", "X" }, seen);
            }
        }

        [Fact]
        public void TheLetterCIsTypedLikeAnyOther()
        {
            using (var keyboard = new nqTextKeyboard())
            {
                keyboard.Show();
                // Shift works on the next key only, so only the first letter comes out upper case.
                foreach (string key in new[] { "Shift", "C", "A", "R", "L", "A" })
                    PressKey(keyboard, key);

                Assert.Equal("Carla", keyboard.Text);
            }
        }

        [Fact]
        public void TextKeyboardKeepsAPositionSetBeforeItIsShown()
        {
            using (var keyboard = new nqTextKeyboard())
            {
                // Left and Top are set before the form is first shown, and Show must not move it
                // from there.
                keyboard.Left = 30;
                keyboard.Top = 40;

                keyboard.Show();

                Assert.Equal(new System.Drawing.Point(30, 40), keyboard.Location);
            }
        }

        [Fact]
        public void OkClosesAKeyboardShownNonModally()
        {
            using (var keyboard = new nqTextKeyboard())
            {
                bool closed = false;
                keyboard.FormClosed += (s, e) => closed = true;
                keyboard.Show();

                PressKey(keyboard, "OK");

                Assert.True(closed);
            }
        }

        [Fact]
        public void GetStringFromTextKeyboardReportsEachChange()
        {
            var changes = new List<string>();
            // The hook replaces modal display. It shows the form non-modally, types 7 then 8 and
            // returns OK, so GetStringFromTextKeyboard returns without a message loop. The
            // callback gets the text after every key.
            WindowHelper.ShowModalFormHandler = form =>
            {
                form.Show();
                PressKey(form, "7");
                PressKey(form, "8");
                return DialogResult.OK;
            };

            string code = nqTextKeyboard.GetStringFromTextKeyboard(null, "Code", changes.Add, AdditionalKeys.None);

            Assert.Equal("78", code);
            Assert.Equal(new List<string> { "7", "78" }, changes);
        }

        [Fact]
        public void ShowModalOnACommonDialogGoesThroughTheHook()
        {
            // With this hook set, ShowModal on a common dialog returns the hook's result and opens
            // no system dialog.
            WindowHelper.ShowModalCommonDialogHandler = dialog => DialogResult.OK;
            using (var dialog = new OpenFileDialog())
            {
                Assert.Equal(DialogResult.OK, dialog.ShowModal());
            }
        }

        /// <summary>
        /// Exposes protected nqForm members to the tests: CanClose, which decides whether Close is
        /// honoured, the cancel-only switch and the two close buttons.
        /// </summary>
        private class ToolWindow : nqForm
        {
            public bool Closable { get; set; }

            protected override bool CanClose() => Closable;

            public void CancelOnly() => ShowCancelButtonOnly();

            public Button Ok => btnOkClose;

            public Button Cancel => btnCancelClose;
        }

        [Fact]
        public void AWindowThatCannotCloseStaysOpenAndHasNoCloseButtons()
        {
            using (var window = new ToolWindow())
            {
                window.Show();

                // CanClose returns false here, so the close is refused and the window stays
                // visible.
                window.Close();

                Assert.True(window.Visible);
                Assert.False(window.Ok.Visible || window.Cancel.Visible);
            }
        }

        [Fact]
        public void CancelOnlyWindowClosesWithCancel()
        {
            using (var window = new ToolWindow { Closable = true })
            {
                // Called before Show, this leaves only Cancel visible. Clicking Cancel sets
                // DialogResult to Cancel and hides the window, because Closable allows the close.
                window.CancelOnly();
                window.Show();
                Assert.False(window.Ok.Visible);

                window.Cancel.PerformClick();

                Assert.Equal(DialogResult.Cancel, window.DialogResult);
                Assert.False(window.Visible);
            }
        }
    }
}
