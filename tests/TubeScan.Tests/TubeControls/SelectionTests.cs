/*
 * Checks the programmatic setters of the check box, combo box and toggle button, which change a
 * value without the handler passed to them hearing it, yet leave that handler subscribed for later
 * changes. All tests count handler calls in m_Raised. Two more features are covered. Localized
 * combo entries select by key and show their names once Localizable is set. A BeginSetup/EndSetup
 * bracket rebuilds a combo without raising SelectedIndexChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TubeControls;
using Xunit;

namespace TubeScan.Tests.Controls
{
    public class SelectionTests
    {
        /// <summary>
        /// Counts calls of Counted within one fact; xUnit builds a new class instance for each
        /// fact, so it starts at 0 every time.
        /// </summary>
        private int m_Raised;

        private void Counted(object sender, EventArgs e) => m_Raised++;

        [Fact]
        public void SetCheckProgrammaticallyKeepsTheHandlerQuietButWired()
        {
            using (var box = new nqCheckBox())
            {
                box.CheckedChanged += Counted;

                // Both the static helper and the member-call form are tried; neither change may
                // reach Counted, although Counted is subscribed.
                VisualHelper.SetCheckProgrammatically(box, Counted, true);
                box.SetCheckProgrammatically(Counted, false);
                Assert.Equal(0, m_Raised);

                // A plain assignment afterwards counts exactly once, which shows the quiet setters
                // left the handler wired.
                box.Checked = true;
                Assert.Equal(1, m_Raised);
            }
        }

        [Fact]
        public void SetIndexProgrammaticallyKeepsTheHandlerQuiet()
        {
            using (var combo = new nqComboBox())
            {
                combo.Items.AddRange(new object[] { "a", "b" });
                combo.SelectedIndexChanged += Counted;

                combo.SetIndexProgrammatically(Counted, 1);

                Assert.Equal("b", combo.SelectedItem);
                Assert.Equal(0, m_Raised);
            }
        }

        [Fact]
        public void SetDataSourceProgrammaticallyKeepsTheHandlerQuiet()
        {
            using (var form = new Form())
            using (var combo = new nqComboBox())
            {
                // The parent form gives the combo a binding context, which a WinForms data source
                // needs before it fills Items.
                form.Controls.Add(combo);
                combo.SelectedIndexChanged += Counted;

                // Two strings as the new source give two items, and the rebind raises nothing
                // Counted can see.
                VisualHelper.SetDataSourceProgrammatically(combo, Counted, new List<string> { "Absolute", "Relative" });

                Assert.Equal(2, combo.Items.Count);
                Assert.Equal(0, m_Raised);
            }
        }

        [Fact]
        public void SelectedKeyIsTheKeyOfALocalizedEntryOrThePlainEntry()
        {
            using (var combo = new nqComboBox())
            {
                combo.Items_AddLocalizedRange(new Dictionary<string, string> { { "NORMAL", "Normal" }, { "FINE", "Fein" } });
                combo.Items.Add("Plain");

                // Key matching ignores case, so "fine" selects the entry keyed "FINE". A plain
                // string entry is its own key, and an unknown key leaves no key selected.
                VisualHelper.SetSelectedKeyProgrammatically(combo, Counted, "fine");
                Assert.Equal("FINE", combo.SelectedKey);
                combo.SetSelectedKeyProgrammatically(Counted, "Plain");
                Assert.Equal("Plain", combo.SelectedKey);
                combo.SetSelectedKeyProgrammatically(Counted, "MISSING");
                Assert.Null(combo.SelectedKey);
            }
        }

        [Fact]
        public void LocalizableShowsNamesInsteadOfKeys()
        {
            using (var combo = new nqComboBox())
            {
                combo.Items_AddLocalizedRange(new Dictionary<string, string> { { "FINE", "Fein" } });
                // Until Localizable is set, the item text is the dictionary key and not its name.
                Assert.Equal("FINE", combo.GetItemText(combo.Items[0]));

                combo.Localizable = true;

                Assert.Equal("Fein", combo.GetItemText(combo.Items[0]));
            }
        }

        [Fact]
        public void SetupRebuildsWithoutRaisingSelectedIndexChanged()
        {
            using (var combo = new nqComboBox())
            {
                combo.Items.AddRange(new object[] { "1", "2" });
                combo.SelectedIndex = 1;
                combo.SelectedIndexChanged += Counted;

                // EndSetup runs first with no setup open; it must neither raise the event nor
                // spoil the bracket that follows.
                combo.EndSetup();
                // Inside the bracket, the items are replaced and the index moves to 2, and no
                // event fires, not even when EndSetup closes it.
                combo.BeginSetup();
                combo.Items.Clear();
                combo.Items.AddRange(new object[] { "1", "2", "3" });
                combo.SelectedIndex = 2;
                combo.EndSetup();
                Assert.Equal(0, m_Raised);

                // Once the bracket is closed, events flow again, and a single index change counts
                // once.
                combo.SelectedIndex = 0;
                Assert.Equal(1, m_Raised);
            }
        }

        [Fact]
        public void ToggleButtonClickSwitchesWithinItsPairAndRaisesToggled()
        {
            using (var onOff = new nqToggleButton())
            using (var upDown = new nqToggleButton { ToggleState = nqToggleState.Up })
            {
                // Collects the state each Toggled passes, in click order, across both buttons.
                var states = new List<nqToggleState>();
                onOff.Toggled += states.Add;
                upDown.Toggled += states.Add;

                // A default button flips between Off and On, so its first click gives On. One
                // started at Up flips within Up/Down: Up goes to Down, then back to Up.
                onOff.PerformClick();
                upDown.PerformClick();
                upDown.PerformClick();

                Assert.Equal(new List<nqToggleState> { nqToggleState.On, nqToggleState.Down, nqToggleState.Up }, states);
            }
        }

        [Fact]
        public void ToggleButtonShowsTheStateImageAndSetsBooleanQuietly()
        {
            using (var on = new System.Drawing.Bitmap(2, 2))
            using (var off = new System.Drawing.Bitmap(2, 2))
            using (var button = new nqToggleButton { ImageOn = on, ImageOff = off, ToggleState = nqToggleState.Up })
            {
                int raised = 0;
                button.Toggled += state => raised++;
                Assert.Same(on, button.Image);

                // For a button in the Up/Down pair, false maps to Down. Up showed ImageOn, and
                // Down shows ImageOff. This setter raises no Toggled.
                button.SetToggleStateBoolean(false);

                Assert.Equal(nqToggleState.Down, button.ToggleState);
                Assert.Same(off, button.Image);
                Assert.Equal(0, raised);
            }
        }
    }
}
