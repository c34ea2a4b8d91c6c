/*
 * Tests nqNumericTextBox and nqNumericUpDown as a user changes them. Pressing the box opens a
 * keypad as a modal form. WindowHelper.ShowModalFormHandler is replaced so that the keypad's
 * single text box is filled in and closed with OK or Cancel without showing anything. The typed
 * value is held to the limits, converted to the box's value type and passed to ValueChanged, whose
 * out parameter gives the value actually shown; SetText, Value and SetValue show a value without
 * raising the event. Dispose removes the handler so no later test gets this answer.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TubeControls;
using TubeScan.Tests.TubeForms;
using Xunit;

namespace TubeScan.Tests.Controls
{
    /// <summary>
    /// Entries through the on-screen keypad, answered by the WindowHelper hook as a user would
    /// type them.
    /// </summary>
    [Collection(nameof(WindowCollection))]
    public class NumericEntryTests : IDisposable
    {
        /// <summary>
        /// The box as a finger presses it.
        /// </summary>
        private class PressedBox : nqNumericTextBox
        {
            /// <summary>
            /// OnMouseDown is protected, so the subclass exposes a left-button press that opens the
            /// keypad.
            /// </summary>
            public void Press() => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        public void Dispose()
        {
            WindowHelper.ShowModalFormHandler = null;
        }

        /// <summary>
        /// Answers the next keypad with this text and OK, or with Cancel when text is null.
        /// </summary>
        private static void TypeOnKeypad(string text)
        {
            // The handler takes the place of showing the form. It writes into the keypad's only
            // TextBox and returns the dialog result directly, and Single throws if the form holds
            // more or fewer than one TextBox.
            WindowHelper.ShowModalFormHandler = form =>
            {
                if (text == null)
                    return DialogResult.Cancel;
                form.Controls.OfType<TextBox>().Single().Text = text;
                return DialogResult.OK;
            };
        }

        [Fact]
        public void KeypadEntryIsHeldToTheLimitsAndHandedOnAsTheBoxType()
        {
            using (var box = new PressedBox { MinimumValue = "1", MaximumValue = "1000" })
            {
                object handed = null;
                box.ValueChanged += (object sender, object value, out object accepted) => accepted = handed = value;
                TypeOnKeypad("2500");

                box.Press();

                // 2500 is above MaximumValue and is held to 1000. With no ValueType set, it is
                // handed on as a boxed int.
                Assert.Equal(1000, handed);
                Assert.Equal("1000", box.Text);
            }
        }

        [Fact]
        public void EqualLimitsMeanNoLimits()
        {
            using (var box = new PressedBox { ValueType = nqValueType.Double, FloatingPointFormat = "0.0" })
            {
                TypeOnKeypad("-12.5");

                box.Press();

                // No limits are set here, and the negative value passes unchanged.
                Assert.Equal(-12.5, box.Value);
                Assert.Equal((-12.5).ToString("0.0"), box.Text);
            }
        }

        [Fact]
        public void HandlerCorrectsTheValueShown()
        {
            using (var box = new PressedBox { ValueType = nqValueType.Double, FloatingPointFormat = "0.000" })
            {
                box.ValueChanged += (object sender, object value, out object accepted) => accepted = Math.Min(100.0, (double)value);
                TypeOnKeypad("250");

                box.Press();

                // The accepted out value is what gets formatted into the text, not the typed 250.
                Assert.Equal(100.0.ToString("0.000"), box.Text);
            }
        }

        [Fact]
        public void HandlerRefusesByReturningTheOldValue()
        {
            using (var box = new PressedBox())
            {
                box.SetText(7);
                // The handler returns the current value, so 7 stays on show.
                box.ValueChanged += (object sender, object value, out object accepted) => accepted = 7;
                TypeOnKeypad("9");

                box.Press();

                Assert.Equal("7", box.Text);
            }
        }

        [Fact]
        public void CancelledKeypadRaisesNothing()
        {
            using (var box = new PressedBox())
            {
                box.SetText(3);
                int raised = 0;
                box.ValueChanged += (object sender, object value, out object accepted) => { raised++; accepted = value; };
                TypeOnKeypad(null);

                box.Press();

                // With Cancel, the handler never runs and the text is unchanged.
                Assert.Equal(0, raised);
                Assert.Equal("3", box.Text);
            }
        }

        [Fact]
        public void SetTextAndValueShowWithoutRaising()
        {
            using (var box = new PressedBox { ValueType = nqValueType.Double, FloatingPointFormat = "0.00" })
            {
                int raised = 0;
                box.ValueChanged += (object sender, object value, out object accepted) => { raised++; accepted = value; };

                box.SetText(1.5f);
                // Value reads back the double 1.5 set as a float; writing 2.5 formats it with two
                // decimals, and neither call raises the event.
                box.Value = (double)box.Value + 1;

                Assert.Equal(2.5.ToString("0.00"), box.Text);
                Assert.Equal(0, raised);
            }
        }

        [Fact]
        public void UpDownHandsTheUsersChangeOnAndShowsTheAcceptedValue()
        {
            using (var upDown = new nqNumericUpDown { Minimum = 0, Maximum = 10 })
            {
                object handed = null;
                upDown.ValueChanged += (object sender, object value, out object accepted) => { handed = value; accepted = 5; };
                // SetValue does not raise the event.
                upDown.SetValue(3);
                Assert.Null(handed);

                // UpButton steps from 3 to 4, the handler sees 4, and the 5 it accepts becomes the
                // shown value.
                upDown.UpButton();

                Assert.Equal(4, handed);
                Assert.Equal(5m, upDown.Value);
            }
        }

        [Fact]
        public void UpDownSetValueIsHeldToTheRange()
        {
            using (var upDown = new nqNumericUpDown { Minimum = -5, Maximum = 5 })
            {
                // SetValue holds 99 to the maximum of 5.
                upDown.SetValue(99);

                Assert.Equal(5m, upDown.Value);
            }
        }
    }
}
