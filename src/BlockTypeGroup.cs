/*
 * Groups several blocks of one type, creating one Block per alias under its own node plus a
 * separate single-row node. Whenever a child's visibility changes, it counts instantiated blocks.
 * With none, both nodes are hidden. With one, that block is shown through the single node without
 * an instance number. With more, the group node shows its children with right-aligned numbers.
 * Data changes from children are forwarded.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using SDKTYPELIBLib; 
using ZenbeFen.SDKModule.Common;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	internal sealed class BlockTypeGroup : NodeData
	{
		#region private members
		public event VisibilityChangedHandler VisibleChanged;

		/// <summary>
		/// Which of the two nodes currently represents the group, derived from how many blocks are
		/// instantiated.
		/// </summary>
		private enum ContentType
		{
			NotVisible,
			NodeAsSingle,
			NodeWithSubnodes
		}

		private ContentType _ContentType;

		private readonly Group _ParentGroup;
		private readonly Block[] _Items;
		/// <summary>
		/// Alternate row that shows a lone instantiated block in place of the group node; its Tag
		/// points at that block or is null.
		/// </summary>
		private readonly TreeListNode _NodeAsSingle;
		private readonly VisibilityChangedHandler _VisibilityChangedHandler;
		private readonly DataChangedHandler _DataChangedHandler;

		private bool _IsInitialized;
		#endregion private members

		#region public stuff

		public bool IsVisible
		{
			get { return _ContentType == ContentType.NodeAsSingle || _ContentType == ContentType.NodeWithSubnodes; }
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		public BlockTypeGroup(Group parentGroup, GUIController controller, System.Collections.ArrayList blockAliases)
			: base(typeof(BlockTypeGroup), controller)
		{
			_ParentGroup = parentGroup;
			// _Node becomes parent of the block-type.
			controller.Add(this, out _NodeAsSingle, out _Node);

			// One slot per alias, filled in alias order by CreateBlocks.
			_Items = new Block[blockAliases.Count];
			CreateBlocks(blockAliases);

			_ContentType = ContentType.NotVisible;

			// The handler instances are kept so that ShutDown detaches exactly the delegates
			// BeginObservation attached.
			_VisibilityChangedHandler = new VisibilityChangedHandler(OnBlockVisibleChanged);
			_DataChangedHandler = new DataChangedHandler(OnBlockDataChanged);

			// Set last, so visibility events raised during construction are ignored by
			// OnBlockVisibleChanged.
			_IsInitialized = true;
		}

		public void BeginObservation()
		{
			// Handlers are attached before each block starts observing, so its first instantiable
			// update already reaches this group.
			foreach (Block block in _Items)
			{
				block.VisibilityChanged += _VisibilityChangedHandler;
				block.DataChanged += _DataChangedHandler;
				block.BeginObservation();
			}
		}

		#endregion public stuff

		#region private methods
		internal void CreateBlocks(System.Collections.ArrayList blockAliases)
		{
			for (int i = 0; i < blockAliases.Count; i++)
			{
				string alias = blockAliases[i] as string;
				// Passing this as parent puts each block row under the group node, with numbers
				// right-aligned by default.
				Block block = new Block(this, alias, _GUIController, Block.InstanceNrShowMode.RightAligned);
				_Items[i] = block;
			}
		}

		// unregister all observers and shut down GUI
		public override void ShutDown()
		{
			foreach (Block block in _Items)
			{
				block.VisibilityChanged -= _VisibilityChangedHandler;
				block.DataChanged -= _DataChangedHandler;
				block.ShutDown();
			}
			// After the array is cleared, a late visibility event stops at the first null slot,
			// and _IsInitialized turns false as well.
			Array.Clear(_Items, 0, _Items.Length);
			_GUIController.Remove(_NodeAsSingle);
			_GUIController.Remove(_Node);
			_IsInitialized = false;
		}

		private void OnBlockVisibleChanged(NodeData nodeData, bool IsShown)
		{
			if (!_IsInitialized)
			{
				return;
			}

			int iOfInstantiated = 0;
			int idx = 0;
			// idx ends on the last instantiated block. Example: for three blocks with only the
			// second instantiated, the count is 1 and idx is 1, giving NodeAsSingle.
			for (int i = 0; i < _Items.Length; i++) {
				Block block = _Items[i];
				if (block == null) {
					break;
				}
				if (block.IsInstantiated) {
					iOfInstantiated++;
					idx = i;
				}
			}

			switch (iOfInstantiated) {
				case 0:
					_ContentType = ContentType.NotVisible;
					break;
				case 1:
					_ContentType = ContentType.NodeAsSingle;
					break;
				default:
					_ContentType = ContentType.NodeWithSubnodes;
					break;
			}

			switch (_ContentType) {
				case ContentType.NotVisible:
					_NodeAsSingle.Tag = null;
					_NodeAsSingle.Visible = false;
					_Node.Visible = false;
					break;

				case ContentType.NodeAsSingle:
					Block block = _Items[idx];
					block.BlockNumberShowMode = Block.InstanceNrShowMode.None;
					// Tagging the single node with the block lets OnBlockDataChanged route that
					// block's column changes to this node.
					_NodeAsSingle.Tag = block;
					_GUIController.UpdateNode(_NodeAsSingle);
					_NodeAsSingle.Visible = true;
					_Node.Visible = false;
					break;

				case ContentType.NodeWithSubnodes:
					for (int i = 0; i < _Items.Length; i++) {
						_Items[i].BlockNumberShowMode = Block.InstanceNrShowMode.RightAligned;
					}
					_NodeAsSingle.Tag = null;
					_NodeAsSingle.Visible = false;
					Node.Visible = true;
					break;
			}
			// Raise event
			if (VisibleChanged != null) VisibleChanged(this, IsVisible);
		}

		private void OnBlockDataChanged(NodeData sender, Columns columnIndex, object newValue)
		{
			if (columnIndex == Columns.BlockType) 
			{
				// Reaction on changing Columns.BlockType
				// perform indirect column change of this _Node
				InformSubscribers(columnIndex, newValue);
			}
			// Only the block currently shown in the single node has its column changes passed
			// through to that node.
			if (sender == _NodeAsSingle.Tag) 
			{
				// "type" column in some node passes something through
				_GUIController.UpdateNode(_NodeAsSingle, columnIndex, newValue);
			}
		}

		/// <summary>
		/// Returns false before construction finishes or after ShutDown.
		/// </summary>
		public bool ContainsDirtyBlocks()
		{
			bool contains_dirty_blocks = false;
			if (_IsInitialized)
			{
				foreach (Block block in _Items)
				{
					if (block.IsDirty)
					{
						contains_dirty_blocks = true;
						break;
					}
				}
			}
			return contains_dirty_blocks;
		}
		
		#endregion private methods

		#region ContentOfColumns

		public object[] Content
		{
			get
			{
				object[] content = 
								{
									_ContentOfColumnType,  //Columns.BlockType
									null,                  //Columns.Tag
									null,                  //Columns.Target
									null,                  //Columns.Actual
									null,                  //Columns.Normal
									null,                  //Columns.State
								};
				return content;
			}
		}

		#endregion ContentOfColumns
	}
}
