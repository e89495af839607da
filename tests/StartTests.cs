/*
 * Drives the whole editor through EditorWindow, which starts it with an init string and an
 * optional callback that prepares the host's attributes before the start. The asserts read the
 * tree's displayed rows, the message panel shown in place of the tree when the init string is bad,
 * and the errors passed to the host. Host.Set changes a device attribute while the editor runs,
 * and the rows are read again to see how the editor followed the change. Observer kinds are also
 * checked to map to the SDK enum and back.
 */
using System.Linq;
using DevExpress.LookAndFeel;
using DevExpress.XtraTreeList.Nodes;
using ZenbeFen.SDKModule.Common;
using Xunit;

namespace ZenbeFen.SDKModule.FFBlockModeEditor.Tests
{
    /// <summary>Start, init string check, tree from the device menu, block rows.</summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsColumnsLookAndFeelAndTheEntryPointsMenus()
        {
            // Style=Skin together with Skin=Coffee reaches both the tree's look-and-feel style and
            // the Apply button's skin name.
            using (EditorWindow window = new EditorWindow("Access=Online;Style=Skin;Skin=Coffee"))
            {
                Assert.True(window.Tree.Visible);
                Assert.False(window.Message.Visible);
                Assert.Equal(new[] { "BlockType", "Tag", "Target", "Actual", "Normal", "State" },
                    window.Tree.Columns.Cast<DevExpress.XtraTreeList.Columns.TreeListColumn>().Select(c => c.Caption));
                Assert.Equal(LookAndFeelStyle.Skin, window.Tree.LookAndFeel.Style);
                Assert.Equal("Coffee", window.Apply.LookAndFeel.SkinName);
                // Group rows are recognised by their Group tag; the default entry point gives one
                // group row per menu, Inputs and then Outputs.
                Assert.Equal(new[] { "Inputs", "Outputs" }, window.Tree.DisplayedNodes()
                    .Where(n => n.Tag is Group).Select(n => window.Text(n, Columns.BlockType)));
                Assert.Empty(window.Host.Errors);
            }
        }

        [Fact]
        public void BadInitStringShowsTheErrorWithHelpAndTellsTheHost()
        {
            // Without Access the init string is refused, so the tree stays hidden and the message
            // panel shows the reason followed by the help text.
            using (EditorWindow window = new EditorWindow("ShowState=True"))
            {
                Assert.False(window.Tree.Visible);
                Assert.True(window.Message.Visible);
                Assert.Contains("Mandatory attribute \"Access\" is missing", window.Message.Text);
                Assert.EndsWith(Resources.Help, window.Message.Text);
                Assert.Contains("EnableSummaryTarget", Resources.Help);
                // The host receives exactly one error: the message text without the help text
                // appended to it.
                Assert.Equal(window.Message.Text, Assert.Single(window.Host.Errors) + Resources.Help);
            }
        }

        [Fact]
        public void MenusOnlyEntryPointGivesAGroupRowPerMenuWithItsInstantiatedBlocks()
        {
            // Each row reads type|tag|target|actual|normal; a group row fills only its type, and
            // the all-empty row between the groups is an EmptyLine row, as the next assert checks
            // at index 4.
            using (EditorWindow window = new EditorWindow("Access=Offline"))
            {
                Assert.Equal(new[]
                {
                    "Inputs||||",
                    "Analog Input 1|FT-101|Auto|Auto|Auto",
                    "Analog Input 2|FT-102|OOS|OOS|Auto",
                    "PID Control|FIC-101|Cas | Auto|Auto|Cas | Auto",
                    "||||",
                    "Outputs||||",
                    "Analog Output|FV-101|Man|Man|Auto",
                }, window.Rows());
                Assert.IsType<EmptyLine>(window.Tree.DisplayedNodes()[4].Tag);

                // The group row goes when its last instantiated block goes, and comes back with it.
                window.Host.Set("AO.0._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)0);
                // Clearing AO.0's instantiation removes the Outputs group row, because its only
                // block is gone.
                Assert.DoesNotContain("Outputs||||", window.Rows());
                // Instantiating DI.0 brings Outputs back after the empty row, with a Discrete
                // Input row whose mode columns are empty.
                window.Host.Set("DI.0._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)1);
                Assert.Equal(new[] { "Outputs||||", "Discrete Input|XS-101|||" }, window.Rows().Skip(5));
            }
        }

        [Fact]
        public void EntryPointWithBlocksShowsThemWithoutAGroupRow()
        {
            // Before the start, the callback points the TOP entry point at the Inputs menu, so its
            // blocks appear directly with no group row above them.
            using (EditorWindow window = new EditorWindow("Access=Online;EntryPoint=TOP",
                host => host.Set("TOP", EditorWindow.Menu, host.Get("MENU_INPUTS", EditorWindow.Menu))))
            {
                Assert.Equal(new[] { "Analog Input 1", "Analog Input 2", "PID Control" },
                    window.Rows().Select(r => r.Split('|')[0]));
            }
        }

        [Fact]
        public void BlockRowsFollowTheDeviceAndReverseModeListsOOSFirst()
        {
            // Target 0x98 holds OOS, Man and Auto, and reverse mode lists them with OOS first.
            using (EditorWindow window = new EditorWindow("Access=Online;ReverseMode=True",
                host => host.Set("AI.0.MODE_BLK.TARGET", EditorWindow.Value, (byte)(0x80 | 0x10 | 0x08))))
            {
                Assert.Equal("Analog Input 1|FT-101|OOS | Man | Auto|Auto|Auto", window.RowText(window.Row("FT-101")));
                // The PID block's target reads "Cas | Auto" in normal order but "Auto | Cas" here.
                Assert.Equal("Auto | Cas", window.Text(window.Row("FIC-101"), Columns.Target));

                // Actual 0x10 shows as Man, the new tag names the row, and the label set on the
                // block prefix replaces its type text, giving "AI 1".
                window.Host.Set("AI.0.MODE_BLK.ACTUAL", EditorWindow.Value, (byte)0x10);
                window.Host.Set("AI.0.TAG_DESC", EditorWindow.Value, "FT-101A");
                window.Host.Set("AI.0.", EditorWindow.Label, "AI");
                Assert.Equal("AI 1|FT-101A|OOS | Man | Auto|Man|Auto", window.RowText(window.Row("FT-101A")));

                // While not instantiated the block is not observed; instantiated again, it shows the device's values.
                TreeListNode row = window.Row("FT-101A");
                window.Host.Set("AI.0._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)0);
                window.Host.Set("AI.0.MODE_BLK.ACTUAL", EditorWindow.Value, (byte)0x08);
                // The row kept from before still reads Man after the device's actual changed to
                // 0x08 while the block was not instantiated.
                Assert.Equal("Man", window.Text(row, Columns.Actual));
                window.Host.Set("AI.0._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)1);
                // Once the block is instantiated again, the row is looked up afresh and shows
                // Auto, the value set while it was unobserved.
                Assert.Equal("Auto", window.Text(window.Row("FT-101A"), Columns.Actual));
            }
        }

        [Fact]
        public void ObserverKindsMapToTheHostsAndBack()
        {
            // Each of the five observer kinds survives the trip to the SDK enum and back.
            foreach (ObserverType type in new[] { ObserverType.Label, ObserverType.Value, ObserverType.Handling, ObserverType.Available, ObserverType.Menu })
            {
                Assert.Equal(type, ObserverTypeConverter.FromSDK(ObserverTypeConverter.ToSDK(type)));
            }
            Assert.Equal(SDKTYPELIBLib.enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_MENU, ObserverTypeConverter.ToSDK(ObserverType.Menu));
        }
    }
}
