/*
 * Drives a tree-list editor for block modes, with fixed columns for block type, tag, target,
 * actual, normal and state, where the user changes a block's target through a popup in the Target
 * column. Start parses an init string into InitSettings, applies the look and feel, clears the
 * tree and starts a new RootMenu's observers; the public Add, Remove and UpdateNode methods build
 * and refresh the nodes, and DataChanged events from blocks and block-type groups write new values
 * into cells. CanHaveFocus, which follows the summary mode, decides which rows may hold focus, and
 * CanWrite decides which may be edited. Arrow keys and popup close-up both skip rows that cannot
 * hold focus. An accepted pick marks the editor dirty, which enables Commit and Rollback unless
 * Lock holds it, and either button walks the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
   /// <summary>
   /// Owns the TreeList, the error text box and the two buttons passed in, and keeps the dirty and
   /// locked flags that decide which of them are enabled.
   /// </summary>
   internal sealed class GUIController
   {
      /// <summary>
      /// Signature for Restart, which carries a complete new init string.
      /// </summary>
      public delegate void OnRestartHandler(string initString);
      /// <summary>
      /// Raised from OnInitStringChanged with the string the Configurator composed; nothing happens
      /// when no handler is attached.
      /// </summary>
      public event OnRestartHandler Restart;

      /// <summary>
      /// Shared by all instances and set up once in the static constructor: the headline format
      /// trims with an ellipsis and centres vertically, and the instance-number format also aligns
      /// to the right edge.
      /// </summary>
      private static StringFormat s_HeadlineStrFormat;
      private static StringFormat s_InstanceNumberStrFormat;
      
      static GUIController()
      {
         GUIController.s_HeadlineStrFormat = new StringFormat(StringFormatFlags.NoWrap);
         GUIController.s_HeadlineStrFormat.Trimming = StringTrimming.EllipsisCharacter;
         GUIController.s_HeadlineStrFormat.LineAlignment = StringAlignment.Center;

         GUIController.s_InstanceNumberStrFormat = new StringFormat(StringFormatFlags.NoWrap);
         GUIController.s_InstanceNumberStrFormat.Trimming = StringTrimming.EllipsisCharacter;
         GUIController.s_InstanceNumberStrFormat.LineAlignment = StringAlignment.Center;
         GUIController.s_InstanceNumberStrFormat.Alignment = StringAlignment.Far;
      }

      public readonly InitSettings InitSettings;
      public readonly IBlockModeEditorContainer Container;
      private readonly TreeList _TreeList;
      /// <summary>
      /// Relative column weights copied from InitSettings.RelativeColumnWidths, indexed by the
      /// Columns value; OnResize turns them into pixel widths.
      /// </summary>
      private readonly int[] _ColumnsWidth;
      /// <summary>
      /// Indexed by the Columns value, so _TVColumns[(int)Columns.Target] is always the Target
      /// column. The State entry is hidden by setting its VisibleIndex to -1, not by removing it.
      /// </summary>
      private readonly TreeListColumn[] _TVColumns;
      private readonly int _ColumnsCount;
      private readonly DevExpress.XtraEditors.SimpleButton _BtnCommit;
      private readonly DevExpress.XtraEditors.SimpleButton _BtnRollback;
      private readonly TextBox _TextBox;
      /// <summary>
      /// Kept in fields so the same delegate instances are attached to every block and group in the
      /// Add methods.
      /// </summary>
      private readonly DataChangedHandler _NodeDataChangedHandler;
      private readonly Block.HandlingChangedHandler _NodeHandlingChangedHandler;
      private TreeListColumn _TargetColumn;
      private TargetPopupEdit _TargetPopupEdit;
      private RepositoryItemTextEdit _TextEditor;
      private Font _FontBold;
      /// <summary>
      /// True once an accepted target pick changed a block and nothing has committed or rolled back
      /// since; combined with _IsLocked to enable the buttons.
      /// </summary>
      private bool _IsDirty;
      private bool _IsLocked;
      private RootMenu _RootMenu;
      private Configurator _Configurator;

      public GUIController(IBlockModeEditorContainer container, TreeList treeList, TextBox textBox, DevExpress.XtraEditors.SimpleButton btnCommit, DevExpress.XtraEditors.SimpleButton btnRollback)
      {
         this.Container = container;
         this._TreeList = treeList;
         this._TextBox = textBox;
         this._BtnCommit = btnCommit;
         this._BtnRollback = btnRollback;

         this._TextBox.Dock = DockStyle.Fill;
         this._TreeList.Dock = DockStyle.Fill;

         this.InitSettings = new InitSettings();
         this._IsDirty = false;
         this._IsLocked = false;
         this._TextEditor = new RepositoryItemTextEdit();

         // Every array is sized from the enum's count member, so adding a Columns value also adds
         // a slot here.
         this._ColumnsCount = (int)Columns.COLUMNS_COUNT;
         this._ColumnsWidth = new int[this._ColumnsCount];
         this._TVColumns = new TreeListColumn[this._ColumnsCount];
         this.PrepareColumns();

         // Bold copy of the row font, used for group headlines and to size the rows.
         this._FontBold = new Font(this._TreeList.Appearance.Row.Font, FontStyle.Bold);

         this._TreeList.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.None;
         this._TreeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.Default; 
         this._TreeList.OptionsBehavior.AutoNodeHeight = false;
         // Row height is three times the bold font's point size, truncated by the cast: a size of
         // 8.25 gives 24.75, so 24. OnCalculateNodeHeight halves this for spacer rows.
         this._TreeList.RowHeight = (int) (this._FontBold.Size * 3);

         DevExpress.XtraTreeList.TreeListOptionsView optionsView = this._TreeList.OptionsView;
         optionsView.ShowFocusedFrame = true;
         optionsView.ShowHorzLines = false;
         optionsView.ShowIndentAsRowStyle = true;
         optionsView.ShowIndicator = false;
         optionsView.ShowVertLines = false;
         optionsView.AutoWidth = false;

         DevExpress.XtraTreeList.TreeListOptionsMenu optionsMenu = this._TreeList.OptionsMenu;
         optionsMenu.EnableColumnMenu = false;
         optionsMenu.EnableFooterMenu = false;
         
         // The draw, edit, focus, height and key handlers together make only the Target cell of
         // focusable, writable rows editable, and make the arrow keys skip every other row.
         this._TreeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.OnCustomDrawNodeCell);
         this._TreeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(_TreeList_CustomNodeCellEdit);
         this._TreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(OnFocusedNodeChanged);
         this._TreeList.BeforeFocusNode += new DevExpress.XtraTreeList.BeforeFocusNodeEventHandler(OnBeforeFocusNode);
         this._TreeList.CalcNodeHeight += new DevExpress.XtraTreeList.CalcNodeHeightEventHandler(this.OnCalculateNodeHeight);
         this._TreeList.KeyDown += new KeyEventHandler(this.OnKeyDown);
         this._NodeDataChangedHandler = new DataChangedHandler(this.OnNodeDataChanged);
         this._NodeHandlingChangedHandler = new Block.HandlingChangedHandler(this.OnBlockHandlingUpdate);

         // An extra repaint on focus and click, so custom-drawn cells such as the Target outline
         // follow the current focus.
         EventHandler safetyRefresh = new EventHandler(this.PerformAdditionalRefresh);
         this._TreeList.GotFocus += safetyRefresh;
         this._TreeList.Click += safetyRefresh;

         // One handler serves both buttons; OnButtonClick tells commit from rollback by comparing
         // the sender.
         EventHandler buttonClick = new EventHandler(this.OnButtonClick);
         this._BtnCommit.Click += buttonClick;
         this._BtnRollback.Click += buttonClick;

         DevExpress.Utils.AppearanceObject cell = this._TreeList.Appearance.FocusedCell;
         DevExpress.Utils.AppearanceOptions cellOptions = cell.Options;
         
         // The focused cell takes the focused row's background so the Target cell does not stand
         // out from its row, with highlight-coloured text.
         cell.BackColor = this._TreeList.Appearance.FocusedRow.BackColor;
         cellOptions.UseBackColor = true;
         cell.ForeColor = System.Drawing.SystemColors.HighlightText;
         cellOptions.UseForeColor = true;

         cell.ForeColor = System.Drawing.SystemColors.HighlightText;
         cellOptions.UseForeColor = true;
      }

      /// <summary>
      /// Vetoes focus for rows that CanHaveFocus rejects, including rows the user clicks directly.
      /// </summary>
      private void OnBeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
      {
         e.CanFocus = CanHaveFocus(e.Node);
      }

      /// <summary>
      /// Walks visible nodes one at a time in the given direction, recursing past each node that
      /// cannot hold focus, and focuses the first one that can. If none is found before the end of
      /// the list, or currentNode is null, focus is left where it was.
      /// </summary>
      private void FocusNextVisibleNode(TreeListNode currentNode, bool isDirectionForward)
      {
         if (currentNode == null)
         {
            return;
         }
            TreeListNode nextVisibleNode = isDirectionForward
               ? currentNode.NextVisibleNode
               : currentNode.PrevVisibleNode;

         if (nextVisibleNode == null)
         {
            return;
         }

         bool canHaveFocus = this.CanHaveFocus(nextVisibleNode);
         if (canHaveFocus)
         {
            this._TreeList.SetFocusedNode(nextVisibleNode);
         }
         else
         {
            this.FocusNextVisibleNode(nextVisibleNode, isDirectionForward);
         }
      }

      /// <summary>
      /// Block rows can always take focus. Group and block-type rows can take focus only when the
      /// summary mode shows summaries for them: All allows both, Group allows group rows, Type
      /// allows block-type rows, and None allows neither. Null nodes and rows with any other Tag,
      /// such as spacer lines or untagged nodes, never can.
      /// </summary>
      private bool CanHaveFocus(TreeListNode node)
      {
         bool canHaveFocus = false;
         if (node == null)
         {
            canHaveFocus = false;
         }
         else
         {
            bool isGroupNode     = node.Tag is Group;
            bool isBlockTypeNode = node.Tag is BlockTypeGroup;
            bool isBlockNode     = node.Tag is Block;

            switch (this.InitSettings.SummaryMode)
            {
               case InitSettings.SummaryTargetShowMode.All:
                  {
                     canHaveFocus = isGroupNode || isBlockTypeNode || isBlockNode;
                  }
                  break;
               case InitSettings.SummaryTargetShowMode.Group:
                  {
                     canHaveFocus = isGroupNode || isBlockNode;
                  }
                  break;
               case InitSettings.SummaryTargetShowMode.Type:
                  {
                     canHaveFocus = isBlockTypeNode || isBlockNode;
                  }
                  break;
               case InitSettings.SummaryTargetShowMode.None:
                  {
                     canHaveFocus = isBlockNode;
                  }
                  break;
            }
         }

         return (canHaveFocus);
      }

      /// <summary>
      /// Only a block that reports IsWritable can be edited; null nodes and any other Tag give
      /// false.
      /// </summary>
      private bool CanWrite(TreeListNode node)
      {
         bool canWrite = false;
         if (node == null)
         {
            canWrite = false;
         }
         else
         {
            Block block = node.Tag as Block;
            if (block != null)
            {
               canWrite = block.IsWritable;
            }
         }

         return (canWrite);
      }

      /// <summary>
      /// Adjusts the Target column's options for the newly focused node. The column becomes
      /// read-only unless the node is both focusable and writable. Focus and edit are also allowed
      /// only when no column or the Target column is focused.
      /// </summary>
      private void OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
      {
         bool canHaveFocus = this.CanHaveFocus(e.Node);
         bool canWrite = this.CanWrite(e.Node);

         bool isFocusedCell = this._TreeList.FocusedColumn == null || this._TreeList.FocusedColumn == this._TargetColumn;
         bool isReadOnly = !(canHaveFocus && canWrite);
         bool allowFocus = canHaveFocus && isFocusedCell && canWrite;
         bool allowEdit = canHaveFocus && isFocusedCell && canWrite;

         this._TargetColumn.OptionsColumn.ReadOnly = isReadOnly;
         this._TargetColumn.OptionsColumn.AllowFocus = allowFocus;
         this._TargetColumn.OptionsColumn.AllowEdit = allowEdit;

      }

      /// <summary>
      /// Does nothing when the tree is empty or the focused node can already hold focus. Otherwise
      /// it searches forward starting from the node after the first root node, then points the
      /// focused column at Target.
      /// </summary>
      public void EnsureFirstFocusableIsFocused()
      {
         if (this._TreeList.Nodes.Count == 0)
         {
            return;
         }

         bool canHaveFocus = this.CanHaveFocus(this._TreeList.FocusedNode);
         if (canHaveFocus)
         {
            return;
         }

         if (this._TreeList.Nodes.Count == 0)
         {
            return;
         }

         this.FocusNextVisibleNode(this._TreeList.Nodes[0], true);
         this._TreeList.FocusedColumn = _TargetColumn;
      }

      /// <summary>
      /// Keeps the focus if the current node can hold it, otherwise moves it to the nearest
      /// focusable node above, or below when there is none above. Forward then back returns to a
      /// focusable start. When forward fails, back then forward is tried instead.
      /// </summary>
      private void RefreshFocus()
      {
         TreeListNode focus = this._TreeList.FocusedNode;
         this.FocusNextVisibleNode(focus, true);
         if (focus == this._TreeList.FocusedNode)
         {
            this.FocusNextVisibleNode(this._TreeList.FocusedNode, false);
            this.FocusNextVisibleNode(this._TreeList.FocusedNode, true);
         }
         else
         {
            this.FocusNextVisibleNode(this._TreeList.FocusedNode, false);
         }
      }

      /// <summary>
      /// Shared handler for GotFocus and Click; a full refresh redraws every custom-drawn cell.
      /// </summary>
      private void PerformAdditionalRefresh(object sender, EventArgs e)
      {
         this._TreeList.Refresh();
      }

      /// <summary>
      /// Up and Down are handled here so the arrows skip rows that cannot hold focus. Focus also
      /// goes back to the target column, where editing takes place. Ctrl+Shift+C shows the
      /// Configurator, which restarts the editor with the init string it composes.
      /// </summary>
      public void OnKeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.C && e.Control && e.Shift)
         {
            if (this._Configurator == null)
            {
               this._Configurator = new Configurator(this.InitSettings);
               this._Configurator.InitStringChanged += new Configurator.InitStringChangedHandler(this.OnInitStringChanged);
            }
            this._Configurator.Show();
            e.Handled = true;
            return;
         }
         if (e.KeyCode == Keys.Up)
         {
            this.FocusNextVisibleNode(this._TreeList.FocusedNode, false);
            e.Handled = true;
            this._TreeList.FocusedColumn = this._TargetColumn;
            return;
         }
         if (e.KeyCode == Keys.Down)
         {
            this.FocusNextVisibleNode(this._TreeList.FocusedNode, true);
            e.Handled = true;
            this._TreeList.FocusedColumn = this._TargetColumn;
            return;
         }
      }

      /// <summary>
      /// Creates all six columns in enum order and adds them to the tree in one update, so
      /// VisibleIndex matches the Columns value. OnCustomDrawNodeCell depends on this.
      /// </summary>
      private void PrepareColumns()
      {
         this.AddColumn(Columns.BlockType);
         this.AddColumn(Columns.Tag);
         this.AddColumn(Columns.Target);
         this.AddColumn(Columns.Actual);
         this.AddColumn(Columns.Normal);
         this.AddColumn(Columns.State);

         this._TargetColumn = this._TVColumns[(int)Columns.Target];
         
         this._TreeList.BeginUpdate();
         
         this._TreeList.Columns.AddRange(this._TVColumns);
         
         this._TreeList.EndUpdate();
      }

      /// <summary>
      /// Each column's field name, name and caption are the enum member's name. Sorting, moving and
      /// incremental search are turned off. Every column starts non-editable, non-focusable and
      /// read-only; only OnFocusedNodeChanged and OnBlockHandlingUpdate open up the Target column.
      /// </summary>
      private TreeListColumn AddColumn(Columns column)
      {
         int columnIndex = (int)column;
         this._ColumnsWidth[columnIndex] = InitSettings.RelativeColumnWidths[columnIndex];

         TreeListColumn treeListColumn = new TreeListColumn();
         this._TVColumns[columnIndex] = treeListColumn;

         treeListColumn.VisibleIndex = columnIndex;
         treeListColumn.FieldName = treeListColumn.Name = treeListColumn.Caption = column.ToString();
         treeListColumn.OptionsColumn.AllowSort = false;
         treeListColumn.OptionsColumn.AllowMove = false;
         treeListColumn.AllowIncrementalSearch = false;
         
         switch (column)
         {
            // The numeric and state columns centre their text; the others keep default alignment.
            case Columns.Actual:
            case Columns.Normal:
            case Columns.State:
               {
                  treeListColumn.AppearanceCell.Options.UseTextOptions = true;
                  treeListColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
               }
               break;
         }

         treeListColumn.OptionsColumn.AllowEdit = false;
         treeListColumn.OptionsColumn.AllowFocus = false;
         treeListColumn.OptionsColumn.ReadOnly = true;
         return (treeListColumn);
      }

      /// <summary>
      /// Returns whether the init string parsed. On success it applies the look and feel, installs
      /// the target popup, shows or hides the State column and rebuilds the nodes through a new
      /// RootMenu. On failure the text box shows the last error followed by the help text, and the
      /// tree and the buttons' parent are hidden. The whole body runs inside one
      /// BeginUpdate/EndUpdate pair.
      /// </summary>
      public bool Start(string initString)
      {
         this._TreeList.BeginUpdate();

         bool isSuccess = this.InitSettings.Analyse(initString);
         if (isSuccess)
         {
            this.Container.SetAccess(this.InitSettings.IsAccessOnline);

            // Style3D is the default when the configured style matches none of the cases below.
            DevExpress.LookAndFeel.LookAndFeelStyle style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

            switch (this.InitSettings.Style)
            {
               case InitSettings.StyleType.Flat:
                  {
                     style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
                  }
                  break;
               case InitSettings.StyleType.Office2003:
                  {
                     style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
                  }
                  break;
               case InitSettings.StyleType.Skin:
                  {
                     style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
                  }
                  break;
               case InitSettings.StyleType.Style3D:
                  {
                     style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
                  }
                  break;
               case InitSettings.StyleType.UltraFlat:
                  {
                     style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
                  }
                  break;
            }

               string skin = this.InitSettings.Skin;
               // Tree and both buttons get the same style, so they look alike; the skin name is
               // applied only for the Skin style.
               this.SetLookAndFeel(this._TreeList.LookAndFeel, style, skin);
               this.SetLookAndFeel(this._BtnCommit.LookAndFeel, style, skin);
               this.SetLookAndFeel(this._BtnRollback.LookAndFeel, style, skin);


            // A new popup editor is made on each successful Start and set as the Target column's
            // editor. _TreeList_CustomNodeCellEdit hands it out only for writable rows.
            this._TargetPopupEdit = new TargetPopupEdit(this, this._TreeList.LookAndFeel);
            this._TargetPopupEdit.CloseUp += new CloseUpEventHandler(_TargetPopupEdit_CloseUp);
            this._TargetColumn.ColumnEdit = this._TargetPopupEdit;

            int stateIndex = (int) Columns.State;
            if (this.InitSettings.IsShowState)
            {
               this._TVColumns[stateIndex].VisibleIndex = stateIndex;
            }
            else
            {
               // A VisibleIndex of -1 hides the column; OnResize then leaves the last column slot
               // out of the width split.
               this._TVColumns[stateIndex].VisibleIndex = -1;
            }

            // Old nodes are cleared before RootMenu rebuilds them. On a restart the old
            // RootMenu is shut down and a new one observes the EntryPoint of this init string.
            this._TreeList.Nodes.Clear();
            if (this.InitSettings.IsTypeCollectingStartExpanded)
            {
               this._TreeList.ExpandAll();
            }

            if (this._RootMenu != null)
            {
               this._TreeList.BeginUpdate();
               this._RootMenu.ShutDown();
               this._TreeList.EndUpdate();
            }
            this._RootMenu = new RootMenu(this);
            this._RootMenu.BeginObservers();
         }
         else
         {
            this._TextBox.BackColor = System.Drawing.Color.White;
            this._TextBox.Text = this.InitSettings.LastError + Resources.Help;
         }

         this._BtnCommit.Parent.Visible = isSuccess;
         this._TreeList.Visible = isSuccess;
         // Resizing here spreads the widths again for the changed State visibility before the
         // update ends.
         this.OnResize(null, EventArgs.Empty);
         this._TextBox.Visible = !isSuccess;

         this._TreeList.EndUpdate();
         return (isSuccess);
      }

      /// <summary>
      /// Detaches the control from the default look and feel so its own style takes effect.
      /// </summary>
      private void SetLookAndFeel(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, DevExpress.LookAndFeel.LookAndFeelStyle style, string skin)
      {
         lookAndFeel.UseDefaultLookAndFeel = false;
         lookAndFeel.Style = style;
         if (style == DevExpress.LookAndFeel.LookAndFeelStyle.Skin)
         {
            lookAndFeel.SkinName = skin;
         }
      }

      /// <summary>
      /// Every group after the first is preceded by a spacer row tagged EmptyLine.EmptyNode, which
      /// OnCalculateNodeHeight draws at half height. The group node itself is created hidden.
      /// </summary>
      public TreeListNode Add(Group group)
      {
         TreeListNode groupNode;
         if (this._TreeList.Nodes.Count > 0)
         {
            groupNode = this._TreeList.AppendNode(null, null);
            groupNode.Tag = EmptyLine.EmptyNode;
         }
         groupNode = this._TreeList.AppendNode(group.ContentOfColumnType, null);
         groupNode.Tag = group;

         groupNode.Visible = false;
         return groupNode;
      }

      /// <summary>
      /// Adds two root nodes for one block-type group. NodeAsSingle carries no Tag, so it can never
      /// hold focus. NodeAsTree is tagged with the group, starts hidden and is expanded when the
      /// settings ask for it. The group's DataChanged writes into cells through OnNodeDataChanged.
      /// </summary>
      public void Add(BlockTypeGroup group, out TreeListNode NodeAsSingle, out TreeListNode NodeAsTree)
      {
         group.DataChanged += this._NodeDataChangedHandler;

         NodeAsSingle = this._TreeList.AppendNode(group.Content, null);
         NodeAsSingle.SetValue(this._TVColumns[(int)Columns.BlockType], "ABC");

         NodeAsTree = this._TreeList.AppendNode(group.Content, null);
         NodeAsTree.Tag = group;
         if (this.InitSettings.IsTypeCollectingStartExpanded)
         {
            NodeAsTree.ExpandAll();
         }

         NodeAsTree.Visible = false;
      }

      /// <summary>
      /// Subscribes to the block's data and handling events before adding its node. The node goes
      /// under parentNode, or at root level when parentNode is null, and starts hidden with the
      /// block as Tag.
      /// </summary>
      public TreeListNode Add(Block block, TreeListNode parentNode)
      {
         block.DataChanged += this._NodeDataChangedHandler;
         block.HandlingChanged += this._NodeHandlingChangedHandler;

         if (parentNode != null)
         {
            if (this.InitSettings.IsTypeCollectingStartExpanded)
            {
               parentNode.ExpandAll();
            }
         }

         TreeListNode blockNode = this._TreeList.AppendNode(block.Content, parentNode);

         blockNode.Visible = false;
         blockNode.Tag = block;

         return blockNode;
      }

      /// <summary>
      /// Clearing the Tag first means any later check on this node sees neither a group nor a
      /// block.
      /// </summary>
      public void Remove(TreeListNode node)
      {
         node.Tag = null;
         node.Visible = false;

         this._TreeList.Nodes.Remove(node);
      }

      /// <summary>
      /// Pixel width of the Target column, which OnResize may change.
      /// </summary>
      public int TargetColumnWidth { get { return this._TargetColumn.Width; } }

      /// <summary>
      /// Public wrappers so the caller can batch several node changes into one repaint; each
      /// BeginUpdate needs a matching EndUpdate.
      /// </summary>
      public void BeginUpdate()
      {
         this._TreeList.BeginUpdate();
      }

      public void EndUpdate()
      {
         this._TreeList.EndUpdate();
      }

      /// <summary>
      /// While locked the whole tree is disabled and both buttons are off; unlocking restores them
      /// according to the dirty flag.
      /// </summary>
      public void Lock(bool isLock)
      {
         this._IsLocked = isLock;
         this.ConditionallyEnableControls();
      }

      private void ConditionallyEnableControls()
      {
         // Commit and Rollback are enabled together, only when something is dirty and the editor
         // is not locked.
         this._BtnCommit.Enabled = 
         this._BtnRollback.Enabled = this._IsDirty && !this._IsLocked;

         this._TreeList.Enabled = !this._IsLocked;
      }

      /// <summary>
      /// Splits the tree width, less one scroll-bar arrow width, among the columns by their
      /// relative weights. The sum is scaled by 1.02 so the columns fill about 98% of the width.
      /// With weights summing to 10 and 510 pixels available, a weight of 2 gives 2 / 10.2 = 0.196
      /// and a width of 100.
      /// </summary>
      public void OnResize(object sender, EventArgs e)
      {
         int newWidth = this._TreeList.Width - SystemInformation.HorizontalScrollBarArrowWidth;
         double sumOfWidths = 0.0;

         // Without the State column the last slot is left out of both the sum and the sizing, so
         // the visible columns share the full width.
         int columnsCount = this.InitSettings.IsShowState ? this._TVColumns.Length : this._TVColumns.Length - 1;
         for (int i = 0; i < columnsCount; i++)
         {
            sumOfWidths += this._ColumnsWidth[i];
         }

         this._TreeList.BeginUpdate();

         for (int i = 0; i < columnsCount; i++)
         {
            double relWidth = this._ColumnsWidth[i] / (sumOfWidths * 1.02);
            this._TVColumns[i].Width = Convert.ToInt32(newWidth * relWidth);
         }

         this._TreeList.EndUpdate();
      }

      /// <summary>
      /// Spacer rows are half height, so 12 pixels when RowHeight is 24; every other row keeps the
      /// default.
      /// </summary>
      private void OnCalculateNodeHeight(object sender, DevExpress.XtraTreeList.CalcNodeHeightEventArgs e)
      {
         if (e.Node.Tag is EmptyLine)
         {
            e.NodeHeight = this._TreeList.RowHeight / 2;
         }
      }

      private void OnCustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
      {
         bool isFocused = this._TreeList.FocusedNode == e.Node;
         
         // Column index is the same as visible index hardcoded by means of the 
         // InitSettings.RelativeColumnWidths array for concrete version   
         Columns columnIndex = (Columns)e.Column.VisibleIndex;
         
         switch (columnIndex)
         {
            // Group rows draw a bold headline and block rows with right-aligned numbering draw
            // their instance number. Both mark the cell handled so the default text is not drawn.
            case Columns.BlockType:
               {
                  Group group = e.Node.Tag as Group;
                  if (group != null)
                  {
                     this.DrawHeadline(e.Graphics, e.Bounds, isFocused, group.ContentOfColumnType);
                     e.Handled = true;
                  }

                  Block block = e.Node.Tag as Block;
                  if (block != null && block.BlockNumberShowMode == Block.InstanceNrShowMode.RightAligned)
                  {
                     this.DrawInstanceNumber(e.Graphics, e.Bounds, isFocused, block.InstanceNumberText);
                     e.Handled = true;
                  }

                  break;
               }
            // Draws a light outline around the Target cell of rows that could be edited but are
            // not focused, so editable cells can be spotted. Handled stays false so the cell's
            // value is still drawn over it.
            case Columns.Target:
               {
                  if (isFocused)
                  {
                     break;
                  }

                  bool canHaveFocus = this.CanHaveFocus(e.Node);
                  if (!canHaveFocus)
                  {
                     break;
                  }

                  bool canWrite = this.CanWrite(e.Node);
                  if (!canWrite)
                  {
                     break;
                  }

                  Rectangle area = e.Bounds;
                  // Shrinks the box by 2 pixels at top and bottom and by 2 on the right, so it
                  // sits inside the cell borders.
                  area.Inflate(0, -2);
                  area.Width -= 2;

                  using (Pen pen = new Pen(System.Drawing.Color.SkyBlue))
                  {
                     e.Graphics.DrawRectangle(pen, area);
                  }

                  e.Handled = false;

                  break;
               }
            // State cells are always fully custom-drawn; DrawState draws nothing for rows that are
            // not blocks or have nothing to report.
            case Columns.State:
               {
                  this.DrawState(e.Graphics, e.Bounds, e.Node.Tag, isFocused);
                  e.Handled = true;
               }
               break;
         }
      }

      /// <summary>
      /// The headline is widened by the Tag column's width so the text runs across both the
      /// BlockType and Tag columns, with an ellipsis if it still does not fit.
      /// </summary>
      private void DrawHeadline(Graphics graphics, Rectangle rect, bool isFocused, string text)
      {
         Console.WriteLine("DrawHeadline '{0}' {1}", text, this._CallsCounter++);         
         Color foreColor = isFocused ? Color.White : this._TreeList.ForeColor;

         using (Brush br = new SolidBrush(foreColor))
         {
            rect.Width += this._TVColumns[(int)Columns.Tag].Width;
            graphics.DrawString(text, this._FontBold, br, rect, GUIController.s_HeadlineStrFormat);
         }

         // Unfocused headlines get a one-pixel underline at the row's bottom edge, starting at x =
         // 0 and spanning both columns. The gradient runs over 1.1 times that width, so it fades
         // toward white without reaching it inside the line.
         if (!isFocused)
         {
            int lineWidth = this._TVColumns[(int)Columns.BlockType].Width + this._TVColumns[(int)Columns.Tag].Width;
            using (System.Drawing.Drawing2D.LinearGradientBrush br = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new PointF(lineWidth * 1.1f, 2f), Color.SkyBlue, Color.White))
            {
               float shiftY = rect.Y + rect.Height - 1;
               graphics.FillRectangle(br, 0, shiftY, lineWidth, 1);
            }
         }
      }

      /// <summary>
      /// Takes half the row height off the right edge so the right-aligned number keeps a margin
      /// from the cell border.
      /// </summary>
      private void DrawInstanceNumber(Graphics graphics, Rectangle rect, bool isFocused, string text)
      {
         Console.WriteLine("DrawInstanceNumber '{0}' {1}", text, this._CallsCounter++);
         Color foreColor = isFocused ? Color.White : this._TreeList.ForeColor;

         using (Brush br = new SolidBrush(foreColor))
         {
            rect.Width -= rect.Height / 2;
            graphics.DrawString(text, this._TreeList.Appearance.Row.Font, br, rect, GUIController.s_InstanceNumberStrFormat);
         }
      }

      /// <summary>
      /// Draws one centred icon: the dirty icon when the block has an uncommitted change, otherwise
      /// the conflict icon when the state conflicts, each in a focused or unfocused variant.
      /// </summary>
      private void DrawState(Graphics graphics, Rectangle cell, object rowObject, bool isFocused)
      {
         Block block = rowObject as Block;
         if (block == null)
         {
            return;
         }

         bool isFeedingDirty = block.IsDirty;
         bool isStateConflict = block.StateConflict;

         if (!isFeedingDirty && !isStateConflict)
         {
            return;
         }

         Icon icon = null;
         //it has no much sense to both enlarge the color and animation effects, so enlarge only color (because feed state CAN change automatically)
         if (isFeedingDirty)
         {
            icon = isFocused
               ? Resources.GetIcon(Resources.Icons.Dirty_Focused)
               : Resources.GetIcon(Resources.Icons.Dirty);
         }
         else if (isStateConflict)
         {
            icon = isFocused
               ? Resources.GetIcon(Resources.Icons.X_Focused)
               : Resources.GetIcon(Resources.Icons.X);
         }

         // Centres the icon: for a 40-pixel cell width and a 16-pixel icon, x is cell.Left + 12.
         int x = cell.Left + (cell.Width - icon.Width) / 2;
         int y = cell.Top + (cell.Height - icon.Height) / 2;

         graphics.DrawIcon(icon, x, y);
      }

      /// <summary>
      /// Gives the target popup only to Target cells of focusable, writable rows; other Target
      /// cells get a plain text editor, and other columns keep their own editors.
      /// </summary>
      private void _TreeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
      {
         if (e.Column != this._TargetColumn)
         {
            return;
         }

         bool canHaveFocus = this.CanHaveFocus(e.Node);
         if (!canHaveFocus)
         {
            e.RepositoryItem = this._TextEditor;
            return;
         }

         bool canWrite = this.CanWrite(e.Node);
         if (canWrite)
         {
            e.RepositoryItem = this._TargetPopupEdit;
         }
         else
         {
            e.RepositoryItem = this._TextEditor;
         }
      }

      /// <summary>
      /// Writes a value pushed by a block or group into the cell of the named column on the node
      /// that sender points to.
      /// </summary>
      private void OnNodeDataChanged(NodeData sender, Columns columnIndex, object newValue)
      {
         sender.Node[this._TVColumns[(int) columnIndex]] = newValue;
      }

      /// <summary>
      /// Same as OnNodeDataChanged, for callers that hold the node directly.
      /// </summary>
      public void UpdateNode(TreeListNode node, Columns columnIndex, object newValue)
      {
         node[this._TVColumns[((int) columnIndex)]] = newValue;
      }

      /// <summary>
      /// Copies all six values from the block's Content into the node, on the rule that Content is
      /// indexed by the Columns value. The node's Tag must be a Block, or reading Content throws a
      /// NullReferenceException.
      /// </summary>
      public void UpdateNode(TreeListNode node)
      {
         Block block = node.Tag as Block;
         this._TreeList.BeginUpdate();

         object[] values = block.Content;
         int i = (int)Columns.BlockType; node[this._TVColumns[i]] = values[i];
         i = (int)Columns.Tag; node[this._TVColumns[i]] = values[i];
         i = (int)Columns.Target; node[this._TVColumns[i]] = values[i];
         i = (int)Columns.Actual; node[this._TVColumns[i]] = values[i];
         i = (int)Columns.Normal; node[this._TVColumns[i]] = values[i];
         i = (int)Columns.State; node[this._TVColumns[i]] = values[i];

         this._TreeList.EndUpdate();
      }

      /// <summary>
      /// When the focused block stops being writable, an open popup is cancelled and the Target
      /// column is locked to match. The dirty flag is then checked again; this path can clear it
      /// but never sets it.
      /// </summary>
      private void OnBlockHandlingUpdate(TreeListNode node, bool isWritable)
      {
         if (node == this._TreeList.FocusedNode)
         {
            if (!isWritable)
            {
               if (this._TargetPopupEdit.PopupControl.OwnerEdit != null)
               {
                  this._TargetPopupEdit.PopupControl.OwnerEdit.CancelPopup();
               }
            }

            this._TargetColumn.OptionsColumn.ReadOnly = !isWritable;
            this._TargetColumn.OptionsColumn.AllowFocus = isWritable;
            this._TargetColumn.OptionsColumn.AllowEdit = isWritable;
         }

         bool stillDirty = this.ContainsDirtyBlocks();
         if (!stillDirty)
         {
            this._IsDirty = false;
            this.ConditionallyEnableControls();
         }

         this._TreeList.Refresh();

      }

      /// <summary>
      /// Scans only root-level nodes: a block-type group answers for its own blocks through its
      /// ContainsDirtyBlocks, and root-level blocks are checked directly. The scan stops at the
      /// first dirty one.
      /// </summary>
      private bool ContainsDirtyBlocks()
      {
         bool isDirty = false;

         foreach (TreeListNode node in this._TreeList.Nodes)
         {
            if (node.Tag is BlockTypeGroup)
            {
               BlockTypeGroup group = node.Tag as BlockTypeGroup;
               isDirty = group.ContainsDirtyBlocks();
               if (isDirty)
               {
                  break;
               }
            }

            if (node.Tag is Block)
            {
               Block block = node.Tag as Block;
               isDirty = block.IsDirty;
               if (isDirty)
               {
                  break;
               }
            }
         }

         return (isDirty);
      }

      private void _TargetPopupEdit_CloseUp(object sender, CloseUpEventArgs e)
      {
         RestrictedMode state = e.Value as RestrictedMode;
         // The comparison goes through Mode's equality operator, which compares the state only.
         // A full-restriction pick is always refused, whatever the close mode.
         if (state == RestrictedMode.FullRestriction)
         {
            e.AcceptValue = false;
         }
         else
         {
            // Normal, Immediate and close-up-key closes accept the pick and Cancel refuses it; any
            // other close mode leaves AcceptValue as the event delivered it.
            switch (e.CloseMode)
            {
               case DevExpress.XtraEditors.PopupCloseMode.Normal:
               case DevExpress.XtraEditors.PopupCloseMode.Immediate:
               case DevExpress.XtraEditors.PopupCloseMode.CloseUpKey:
                  {
                     e.AcceptValue = true;
                  }
                  break;
               case DevExpress.XtraEditors.PopupCloseMode.Cancel:
                  {
                     e.AcceptValue = false;
                  }
                  break;
            }
         }
         

         if (e.AcceptValue)
         {
            TreeListNode node = this._TreeList.FocusedNode;
            Block block = node.Tag as Block;
            
            if (block != null)
            {
               // When the block takes the new mode, the editor becomes dirty and the value is
               // written into the Target cell. When it refuses, the dirty flag is worked out again
               // from the whole tree.
               bool updated = block.UpdateByUser(e.Value as RestrictedMode);
               if (updated)
               {
                  this._IsDirty = true;
                  node[this._TargetColumn] = e.Value as RestrictedMode;
               }
               else
               {
                  this._IsDirty = this.ContainsDirtyBlocks();
               }
               this.ConditionallyEnableControls();
            }
         }

         // Runs after every close-up, accepted or not, so focus never rests on a row that cannot
         // hold it.
         this.RefreshFocus();
      }

      /// <summary>
      /// Commits or rolls back every dirty block in the tree, then clears the dirty flag and
      /// disables both buttons.
      /// </summary>
      private void OnButtonClick(object sender, EventArgs e)
      {
         this.PropagateToChildNodes(this._TreeList.Nodes, sender == this._BtnCommit);
         this._IsDirty = false;
         this.ConditionallyEnableControls();
      }

      /// <summary>
      /// Depth-first: a node's children are handled before the node itself, and only blocks
      /// reporting IsDirty are touched.
      /// </summary>
      private void PropagateToChildNodes(TreeListNodes nodes, bool isCommit)
      {
         foreach (TreeListNode node in nodes)
         {
            if (node.Nodes.Count > 0)
            {
               this.PropagateToChildNodes(node.Nodes, isCommit);
            }

            Block block = node.Tag as Block;
            if (block != null && block.IsDirty)
            {
               if (isCommit)
               {
                  block.Commit();
               }
               else
               {
                  block.Rollback();
               }
            }
         }
      }

      private void OnInitStringChanged(string newInitString)
      {
         if (this.Restart != null)
         {
            this.Restart(newInitString);
         }
      }

      /// <summary>
      /// Reads the focused row's Target cell; the result is null when that cell does not hold a
      /// RestrictedMode.
      /// </summary>
      public RestrictedMode GetFocusedTarget()
      {
         return this._TreeList.FocusedNode[this._TargetColumn] as RestrictedMode;
      }



      #region Debug counter (performance)
      /// <summary>
      /// Counts headline and instance-number draws; the running count is written to the console
      /// with each draw.
      /// </summary>
      private int _CallsCounter = 0;
      #endregion

   }
}
