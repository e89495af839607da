/*
 * Tests editing a block's Target through the editor's pop-up, then Apply, Cancel, the State column
 * and write access. Each test opens a fresh EditorWindow: it loads the device data from
 * device.txt, hands over the init string, and drives the tree by simulated clicks and key presses.
 * Results are read back from the tree's cell texts, from the Block object in a row's Tag, from the
 * pixel colour of the State cell, and from the device store behind Host. Until Apply is pressed,
 * an edit stays in the Block and is not written to the device.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ZenbeFen.SDKModule.FFBlockModeEditor.Tests
{
    /// <summary>Edit the Target, Apply and Cancel, state column, write access.</summary>
    public class EditTests
    {
        /// <summary>
        /// Device variable behind the FT-101 row: the tests read it after Apply and Cancel, and set
        /// it to simulate changes coming from the device.
        /// </summary>
        private const string Target = "AI.0.MODE_BLK.TARGET";
        /// <summary>
        /// Pixel colours that StateColor samples at the centre of the State cell: the dirty and
        /// conflict icons, each with a second colour for when the row holds the focus.
        /// </summary>
        private static readonly Color Dirty = Color.FromArgb(0, 120, 200);
        private static readonly Color DirtyFocused = Color.FromArgb(120, 200, 255);
        private static readonly Color Conflict = Color.FromArgb(200, 0, 0);
        private static readonly Color ConflictFocused = Color.FromArgb(255, 120, 120);

        /// <summary>
        /// Each row's Tag carries its Block, whose IsDirty tells whether an edit is waiting for
        /// Apply.
        /// </summary>
        private static Block Block(EditorWindow window, string tag)
        {
            return (Block)window.Row(tag).Tag;
        }

        [Fact]
        public void TargetPopupOffersThePermittedModesAndEnterAcceptsTheCorrectedChoice()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.OpenTarget("FT-101");
                // FT-101 offers only three modes, listed with Auto first because the init string
                // does not set ReverseMode.
                Assert.Equal(new[] { "Auto", "Man", "OOS" }, window.Offered());
                // Man from Auto clears Auto.
                window.Check("Man", true);
                // While the pop-up is open, its owner edit shows the choice not yet confirmed.
                Assert.Equal("Man", window.Popup.OwnerEdit.Text.Trim());
                window.PopupKey(Keys.Enter);

                Assert.Null(window.Popup);
                Assert.Equal("Man", window.Text(window.Row("FT-101"), Columns.Target));
                Assert.True(Block(window, "FT-101").IsDirty);
                Assert.True(window.Apply.Enabled);
                Assert.True(window.Cancel.Enabled);
                // The clicks that opened the pop-up left FT-101 focused, so the dirty icon is
                // sampled in its focused colour.
                Assert.Equal(DirtyFocused, window.StateColor("FT-101"));
                // Enter only stages the edit: the device still holds 8, the value it had while
                // showing Auto.
                Assert.Equal((byte)8, window.Host.Get(Target, EditorWindow.Value));
            }
        }

        [Fact]
        public void PopupInReverseModeListsOOSFirstAndEscapeKeepsTheTarget()
        {
            using (EditorWindow window = new EditorWindow("Access=Online;ReverseMode=True"))
            {
                window.OpenTarget("FIC-101");
                // With ReverseMode the list is turned around, so OOS comes first.
                Assert.Equal(new[] { "OOS", "Man", "Auto", "Cas", "RCas", "ROut" }, window.Offered());
                window.Check("Man", true);
                // Escape throws away the checked Man, so the row keeps the device's target and
                // nothing is staged.
                window.PopupKey(Keys.Escape);
                Assert.Null(window.Popup);
                Assert.Equal("Auto | Cas", window.Text(window.Row("FIC-101"), Columns.Target));
                Assert.False(Block(window, "FIC-101").IsDirty);
            }
        }

        [Fact]
        public void SingleSelectMakesTheCheckedModeTheWholeTargetAndIgnoresAnUnchecking()
        {
            using (EditorWindow window = new EditorWindow("Access=Online;TargetMultiSelect=False"))
            {
                window.OpenTarget("FIC-101");
                // In single-select mode an uncheck is ignored, so both device modes stay checked;
                // outside ReverseMode the text lists Cas before Auto.
                window.Check("Auto", false);
                Assert.Equal("Cas | Auto", window.Popup.OwnerEdit.Text.Trim());
                Assert.Equal(new[] { "Cas", "Auto" }, window.Checked());

                // Checking a mode in single-select mode unchecks every other mode.
                window.Check("Man", true);
                Assert.Equal(new[] { "Man" }, window.Checked());
                window.PopupKey(Keys.Enter);

                Assert.Equal("Man", window.Text(window.Row("FIC-101"), Columns.Target));
                Assert.True(Block(window, "FIC-101").IsDirty);
            }
        }

        [Fact]
        public void NothingCheckedIsRefused()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.OpenTarget("FT-101");
                // Unchecking Auto leaves nothing checked, so Enter keeps the device value and
                // stages nothing.
                window.Check("Auto", false);
                window.PopupKey(Keys.Enter);
                Assert.Equal("Auto", window.Text(window.Row("FT-101"), Columns.Target));
                Assert.False(window.Apply.Enabled);
            }
        }

        [Fact]
        public void ApplyWritesTheTargetToTheDevice()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.Edit("FT-101", "Man");
                window.Apply.PerformClick();

                // Apply wrote Man as 0x10 and cleared the block's pending state.
                Assert.Equal((byte)0x10, window.Host.Get(Target, EditorWindow.Value));
                Assert.False(Block(window, "FT-101").IsDirty);
                Assert.False(window.Apply.Enabled);
                // The Actual stays Auto, so the target now conflicts with it.
                Assert.Equal(ConflictFocused, window.StateColor("FT-101"));

                // Device changes of the target show again after the write.
                window.Host.Set(Target, EditorWindow.Value, (byte)0x80);
                // The row still follows the observer after the write: 0x80 from the device shows
                // as OOS.
                Assert.Equal("OOS", window.Text(window.Row("FT-101"), Columns.Target));
            }
        }

        [Fact]
        public void CancelBringsBackTheDeviceTarget()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.Edit("FT-101", "OOS");
                // In multi-select mode the checked OOS is added to the existing Auto.
                Assert.Equal("Auto | OOS", window.Text(window.Row("FT-101"), Columns.Target));
                window.Cancel.PerformClick();

                Assert.Equal("Auto", window.Text(window.Row("FT-101"), Columns.Target));
                Assert.False(Block(window, "FT-101").IsDirty);
                Assert.False(window.Cancel.Enabled);
                // Cancel never writes, so the device still holds the Auto value 8.
                Assert.Equal((byte)8, window.Host.Get(Target, EditorWindow.Value));
            }
        }

        [Fact]
        public void ChoosingTheDeviceValueAgainRollsBackAndAfterApplyTheWrittenValueIsTheDeviceValue()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.Edit("FT-101", "Man");
                window.Edit("FT-101", "Auto");
                // Choosing the device's own value again discards the staged edit instead of
                // leaving a write that changes nothing.
                Assert.False(Block(window, "FT-101").IsDirty);
                Assert.False(window.Apply.Enabled);

                window.Edit("FT-101", "Man");
                window.Apply.PerformClick();
                // After Apply the device holds Man, so Auto now differs from it and is staged;
                // applying it writes 8.
                window.Edit("FT-101", "Auto");
                Assert.True(Block(window, "FT-101").IsDirty);
                window.Apply.PerformClick();
                Assert.Equal((byte)8, window.Host.Get(Target, EditorWindow.Value));
            }
        }

        [Fact]
        public void StateColumnShowsConflictAndDirtyIcons()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                // FIC-101 starts in conflict and unfocused; FT-102 shows only the tree background,
                // meaning no icon.
                Assert.Equal(Conflict, window.StateColor("FIC-101"));
                Assert.Equal(window.Tree.BackColor.ToArgb(), window.StateColor("FT-102").ToArgb());

                // A dirty block shows the dirty icon, even where it is also in conflict.
                window.Edit("FT-102", "Man", "OOS");
                // Moving the focus to FIC-101 lets FT-102's dirty icon be sampled in its unfocused
                // colour.
                window.Click(window.Row("FIC-101"), Columns.Tag);
                Assert.Equal(Dirty, window.StateColor("FT-102"));

                // The conflict follows the device's Actual.
                window.Host.Set("PID.0.MODE_BLK.ACTUAL", EditorWindow.Value, (byte)4);
                // Actual 4 ends FIC-101's conflict, so its focused cell shows the plain
                // focused-row background.
                Assert.Equal(window.Tree.Appearance.FocusedRow.BackColor.ToArgb(), window.StateColor("FIC-101").ToArgb());
            }
        }

        [Fact]
        public void ReadOnlyTargetsOpenNoPopupAndAPendingEditIsRolledBackWhenTheBlockTurnsReadOnly()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.OpenTarget("FV-101");
                // FV-101's target is not writable, so clicking it opens no pop-up.
                Assert.Null(window.Popup);

                window.Edit("FT-101", "Man");
                // Handling 1 makes the target read-only, so the staged Man is dropped and Apply is
                // disabled.
                window.Host.Set(Target, EditorWindow.Handling, (ZenbeFen.SDKModule.Common.Types.eHandling)1);
                Assert.False(Block(window, "FT-101").IsDirty);
                Assert.Equal("Auto", window.Text(window.Row("FT-101"), Columns.Target));
                Assert.False(window.Apply.Enabled);
                window.OpenTarget("FT-101");
                Assert.Null(window.Popup);

                // Write access given back: the pop-up opens again, and is cancelled when it is taken away.
                window.Host.Set(Target, EditorWindow.Handling, (ZenbeFen.SDKModule.Common.Types.eHandling)3);
                window.OpenTarget("FT-101");
                Assert.NotNull(window.Popup);
                // Taking write access away while the pop-up is open closes it.
                window.Host.Set(Target, EditorWindow.Handling, (ZenbeFen.SDKModule.Common.Types.eHandling)1);
                Assert.Null(window.Popup);
            }
        }
    }
}
