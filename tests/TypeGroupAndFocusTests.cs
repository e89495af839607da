/*
 * Checks type rows, which gather the blocks of one type under a single row when BlockTypeGroup is
 * Collapsed or Expanded. It also checks the instance numbers shown in those rows, which rows Up
 * and Down may focus under each EnableSummaryTarget value, and how column widths follow the
 * window's width. Two helpers read a row's type text or, for block rows, its tag, so the asserts
 * can name every kind of row with one string.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using Xunit;

namespace ZenbeFen.SDKModule.FFBlockModeEditor.Tests
{
    /// <summary>Type rows, focus and keys, column layout.</summary>
    public class TypeGroupAndFocusTests
    {
        private static string Type(EditorWindow window, TreeListNode node)
        {
            // This is the type text of any row: the group name, the type name, or empty for the
            // spacer row between groups.
            return window.Text(node, Columns.BlockType);
        }

        /// <summary>A block row's tag, else the row's type text.</summary>
        private static string Name(EditorWindow window, TreeListNode node)
        {
            // Group, type and empty rows have an empty tag, so their type text names them instead;
            // "Outputs" and "Analog Input" come out this way.
            string tag = window.Text(node, Columns.Tag);
            return tag.Length > 0 ? tag : Type(window, node);
        }

        [Fact]
        public void CollapsedTypeRowHoldsTheBlocksOfOneTypeWithRightAlignedNumbers()
        {
            // Collapsed gathers the two Analog Input blocks under one closed type row, while the
            // single PID Control and Analog Output blocks each stay one row under their type text.
            using (EditorWindow window = new EditorWindow("Access=Online;BlockTypeGroup=Collapsed"))
            {
                Assert.Equal(new[] { "Inputs", "Analog Input", "PID Control", "", "Outputs", "Analog Output" },
                    window.Tree.DisplayedNodes().Select(n => Type(window, n)));
                TreeListNode typeRow = window.Tree.DisplayedNodes()[1];
                Assert.IsType<BlockTypeGroup>(typeRow.Tag);

                // Opening the type row shows its blocks in instance order, numbered 1 and 2 and
                // right-aligned.
                typeRow.Expanded = true;
                Assert.Equal(new[] { "FT-101", "FT-102" }, typeRow.Nodes.Cast<TreeListNode>().Select(n => window.Text(n, Columns.Tag)));
                Assert.Equal(new[] { "1", "2" }, typeRow.Nodes.Cast<TreeListNode>().Select(n => ((Block)n.Tag).InstanceNumberText));
                Assert.All(typeRow.Nodes.Cast<TreeListNode>(), n => Assert.Equal(Block.InstanceNrShowMode.RightAligned, ((Block)n.Tag).BlockNumberShowMode));
                // FT-102's child row carries the plain type name, since the number shows through
                // InstanceNumberText and not in the row's type text.
                Assert.Equal("Analog Input|FT-102|OOS|OOS|Auto", window.Rows()[3]);
            }
        }

        [Fact]
        public void ExpandedTypeRowStartsOpened()
        {
            // Expanded starts with the type row already open, so both Analog Input tags follow it
            // directly.
            using (EditorWindow window = new EditorWindow("Access=Online;BlockTypeGroup=Expanded"))
            {
                Assert.Equal(new[] { "Inputs", "Analog Input", "FT-101", "FT-102", "FIC-101", "", "Outputs", "FV-101" },
                    window.Tree.DisplayedNodes().Select(n => Name(window, n)));
            }
        }

        [Fact]
        public void TypeRowWithOneInstantiatedBlockShowsThatBlockAsOneRow()
        {
            // With AI.1 not instantiated before the start, the Analog Input type holds one block,
            // which is shown as a plain block row without a number instead of a type row.
            using (EditorWindow window = new EditorWindow("Access=Online;BlockTypeGroup=Expanded",
                host => host.Set("AI.1._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)0)))
            {
                TreeListNode single = window.Tree.DisplayedNodes()[1];
                Assert.Equal("Analog Input|FT-101|Auto|Auto|Auto", window.RowText(single));
                Assert.Equal(Block.InstanceNrShowMode.None, ((Block)single.Tag).BlockNumberShowMode);

                // Instantiating AI.1 again turns that row back into a type row holding both
                // blocks.
                window.Host.Set("AI.1._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)1);
                Assert.IsType<BlockTypeGroup>(window.Tree.DisplayedNodes()[1].Tag);
                Assert.Equal(new[] { "FT-101", "FT-102" }, window.Tree.DisplayedNodes().Skip(2).Take(2).Select(n => window.Text(n, Columns.Tag)));
            }
        }

        [Fact]
        public void WithoutTypeRowsTheTypeTextHoldsTheInstanceNumberWhileSeveralOfTheTypeAreInstantiated()
        {
            // Without type rows, the type text carries the instance number only while more than
            // one block of the type is instantiated: "Analog Input 1", then "Analog Input" after
            // AI.1 goes, then "Analog Input 2" for FT-102 once it returns.
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                Assert.Equal("Analog Input 1", Type(window, window.Row("FT-101")));
                window.Host.Set("AI.1._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)0);
                Assert.Equal("Analog Input", Type(window, window.Row("FT-101")));
                window.Host.Set("AI.1._DDC_ISINSTANTIATE", EditorWindow.Value, (byte)1);
                Assert.Equal("Analog Input 2", Type(window, window.Row("FT-102")));
            }
        }

        /// <summary>
        /// EnableSummaryTarget decides which rows take focus: None allows only block rows, Group
        /// adds the Outputs group row, Type adds the type row, and All adds both; the first value
        /// in each case is the row focused at the start.
        /// </summary>
        [Theory]
        [InlineData("None", "FT-101", "FT-102,FIC-101,FV-101")]
        [InlineData("Group", "FT-101", "FT-102,FIC-101,Outputs,FV-101")]
        [InlineData("Type", "Analog Input", "FT-101,FT-102,FIC-101,FV-101")]
        [InlineData("All", "Analog Input", "FT-101,FT-102,FIC-101,Outputs,FV-101")]
        public void UpAndDownSkipRowsThatMayNotTakeFocus(string summary, string first, string following)
        {
            using (EditorWindow window = new EditorWindow("Access=Online;BlockTypeGroup=Expanded;EnableSummaryTarget=" + summary))
            {
                Assert.Equal(first, Name(window, window.Tree.FocusedNode));
                string[] expected = following.Split(',');
                foreach (string row in expected)
                {
                    window.Press(window.Tree, Keys.Down);
                    Assert.Equal(row, Name(window, window.Tree.FocusedNode));
                }
                // Down on the last row keeps the focus there, and Up then moves back to the row
                // before it.
                window.Press(window.Tree, Keys.Down);
                Assert.Equal(expected.Last(), Name(window, window.Tree.FocusedNode));
                window.Press(window.Tree, Keys.Up);
                Assert.Equal(expected[expected.Length - 2], Name(window, window.Tree.FocusedNode));

                // A click on a row that may not take focus leaves the focus where it was.
                TreeListNode focused = window.Tree.FocusedNode;
                // Index 5 is the empty row between the groups, and a click on it must leave the
                // focus where it was.
                window.Click(window.Tree.DisplayedNodes()[5], Columns.Tag);
                Assert.Same(focused, window.Tree.FocusedNode);
            }
        }

        [Theory]
        [InlineData("True", 6)]
        [InlineData("False", 5)]
        public void ColumnWidthsFollowTheControlsWidth(string showState, int columns)
        {
            // ShowState=False drops the State column, leaving five shown columns instead of six.
            using (EditorWindow window = new EditorWindow("Access=Online;ShowState=" + showState))
            {
                // After the form widens by 200, the shown columns fill between 97% and all of the
                // tree's width less one scroll-bar arrow, and the first column stays four times as
                // wide as the fourth, to one decimal place.
                window.Form.Width += 200;
                var shown = window.Tree.Columns.Cast<DevExpress.XtraTreeList.Columns.TreeListColumn>().Where(c => c.VisibleIndex >= 0).ToArray();
                Assert.Equal(columns, shown.Length);
                int width = window.Tree.Width - SystemInformation.HorizontalScrollBarArrowWidth;
                Assert.InRange(shown.Sum(c => c.Width), width * 0.97, width);
                Assert.Equal(4, (double)shown[0].Width / shown[3].Width, 1);
            }
        }
    }
}
