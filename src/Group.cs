using System;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using SDKTYPELIBLib; 
using ZenbeFen.SDKModule.Common;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	/// <summary>
	/// Group.
	/// </summary>
	internal sealed class Group : NodeData, IBridgeCallback
	{
		#region members to init GUI
		private readonly int _HandleForLabel;
		private readonly int _HandleForItems;
		private readonly string _MenuName;
		// used to store the nested items
		private readonly System.Collections.ArrayList _NestedItems;
		// used as flag to initialize handles to observe only once
		private bool _UpdateReceivedForLabel;
		private bool _UpdateReceivedForItems;
		private readonly bool _IsHidden;

		// Hashtable of blocks of the same type
		private System.Collections.Hashtable _BlocksOfTheSameType;
		private VisibilityChangedHandler _VisibilityChanged;
		#endregion members to init GUI

		#region public methods
		/// <summary>
		/// This constructor also wires OnChildVisibleChanged; the hidden constructor leaves
		/// _VisibilityChanged unset, and hidden groups never subscribe.
		/// </summary>
		public Group(string name, GUIController controller) :
			this(name, controller, false)
		{
			_MenuName = name;
			_UpdateReceivedForLabel = false;
			_UpdateReceivedForItems = false;
			_HandleForLabel = HandlesFactory.Next();
			_HandleForItems = HandlesFactory.Next();
			_NestedItems = new System.Collections.ArrayList();
			_VisibilityChanged = new VisibilityChangedHandler(OnChildVisibleChanged);
		}

		public Group(string name, GUIController controller, bool hidden) :
			base (typeof(Group), controller)
		{
			_MenuName = name;
			_IsHidden = hidden;
			_UpdateReceivedForLabel = false;
			_UpdateReceivedForItems = false;
			_HandleForLabel = HandlesFactory.Next();
			_HandleForItems = HandlesFactory.Next();
			_NestedItems = new System.Collections.ArrayList();
		}

		// this method is called from outside to start the observation of the SDK
		public void RegisterObservers()
		{
			RegisterObserver(this, _MenuName, _HandleForLabel, ObserverType.Label);
			RegisterObserver(this, _MenuName, _HandleForItems, ObserverType.Menu);
		}
		#endregion public methods

		#region private methods
		// handling of SDKs observations
		public void OnUpdate(int iVariable, ObserverType enObserver, object newValue)
		{
			switch (enObserver)
			{
				case ObserverType.Label:
					if(iVariable		== _HandleForLabel && !_UpdateReceivedForLabel)
					{
						_UpdateReceivedForLabel = true;
						_ContentOfColumnType = newValue as string;
					}
					break;
				case ObserverType.Menu:
					if (iVariable		== _HandleForItems && !_UpdateReceivedForItems)
					{
						_UpdateReceivedForItems = true;
						Array alias_of_type = newValue as Array;
						// The group node is created only once the item list arrives.
						_Node = _GUIController.Add(this);
						// The menu result is two-dimensional; column 0 holds the block alias.
						int cnt = alias_of_type.GetLength(0);
						string[] variables = new string[cnt];
						for (int i = 0; i < cnt; i++)
						{
							variables[i] = alias_of_type.GetValue(i, 0) as string;
						}
						CreateBlocks(this, variables);
					}
					break;
			}
		}

		internal void CreateBlocks(Group group, string[] variables)
		{
			_BlocksOfTheSameType = new System.Collections.Hashtable();
			// To decide wether a node shows the AliasPrefix in textof type
			System.Collections.ArrayList dictionaryKey = new System.Collections.ArrayList();
			System.Collections.Hashtable dictionary = new System.Collections.Hashtable();
			// First pass counts blocks per alias prefix, so the show mode is known before any
			// block is created.
			for (int i = 0; i < variables.Length; i++) 
			{
				string alias = DDNames.ExtractAliasPrefix(variables[i]);
			   System.Collections.ArrayList aliases;
				if (dictionary.ContainsKey(alias)) 
				{
					aliases = dictionary[alias] as System.Collections.ArrayList;
				}
				else 
				{
					aliases = new System.Collections.ArrayList();
					// dictionaryKey keeps the first-seen order of prefixes, which the hashtable
					// does not.
					dictionaryKey.Add(alias);
					dictionary.Add(alias, aliases);
				}
				aliases.Add(variables[i]);
			}

			if (!_GUIController.InitSettings.IsTypeCollecting) // Normal output
			{
				for (int i = 0; i < variables.Length; i++)
				{
					string ddNamesBlock = variables[i];
					// the core name (because alias is showed in the node)
					string ddNamesAliasPrefix = DDNames.ExtractAliasPrefix(variables[i]);

					// To decide wether a node shows the AliasPrefix in textof type
					Block.InstanceNrShowMode showmode;
					System.Collections.ArrayList aliases = dictionary[ddNamesAliasPrefix] as System.Collections.ArrayList; 
					// A prefix with a single block shows no instance number; two or more add it to
					// the type text.
					if (aliases.Count == 1) 
					{
						showmode = Block.InstanceNrShowMode.None;
					}
					else 
					{
						showmode = Block.InstanceNrShowMode.InTextOfType;
					}
					Block block = new Block(null, ddNamesBlock, _GUIController, showmode);
					// add block to the store
					_NestedItems.Add(block);

					// add block to list of containing type
					System.Collections.ArrayList blocksAtNode;
					if (_BlocksOfTheSameType.Contains(ddNamesAliasPrefix))
					{
						blocksAtNode = _BlocksOfTheSameType[ddNamesAliasPrefix] as System.Collections.ArrayList;
					}
					else
					{
						blocksAtNode = new System.Collections.ArrayList();
						_BlocksOfTheSameType.Add(ddNamesAliasPrefix, blocksAtNode);
					}
					blocksAtNode.Add(block);

					if (!_IsHidden)
					{
						block.VisibilityChanged += _VisibilityChanged;
					}
				}

				// Observation starts only after all blocks are created and subscribed, so
				// visibility events find complete lists.
				for (int i = 0; i < _NestedItems.Count; i++)
				{
					Block block = _NestedItems[i] as Block;
					block.BeginObservation();
				}
				return;
			}

			// c_TypeCollecting (NEW way)
			for (int i = 0; i < dictionaryKey.Count; i++) 
			{
				string currentCoreName = dictionaryKey[i] as string;
				System.Collections.ArrayList aliases = dictionary[currentCoreName] as System.Collections.ArrayList; 
				int entries = aliases.Count;
				// In type-collecting mode a lone block sits directly in the group, while several
				// blocks of one type go into a BlockTypeGroup.
				if (entries == 1) 
				{
					string currentAlias = aliases[0] as string;
					Block block = new Block(null, currentAlias, _GUIController, Block.InstanceNrShowMode.None);
					_NestedItems.Add(block);

					if (!_IsHidden)
					{
						block.VisibilityChanged += _VisibilityChanged;
					}
					block.BeginObservation();
				}
				else 
				{
					// BlockTypeGroup as container, contains <n> blocks of one type
					// BlockTypeGroup contains an array of childblocks
					BlockTypeGroup blockContainer = new BlockTypeGroup(this, _GUIController, aliases);
					// add encaspulated blocktypegroup to grouplist
					_NestedItems.Add(blockContainer);
					if (!_IsHidden) 
					{
						// Pass through: the group subscribes to blocktypegroup
						blockContainer.VisibleChanged += _VisibilityChanged;
					}
					blockContainer.BeginObservation();
				}
			}
		}

		// indirect handles to SDK have to be freed where the direct handles are registered
		public override void ShutDown()
		{
			UnRegisterObserver(_HandleForLabel);
			UnRegisterObserver(_HandleForItems);

			foreach(NodeData nodeData in _NestedItems)
			{
				nodeData.ShutDown();
			}
			_NestedItems.Clear();

			// The node exists only once the menu's items have been reported.
			if (_Node != null)
			{
				_Node.Visible = false;
				_GUIController.Remove(_Node);
			}
		}

		//OnBlockVisible is called when a visible state of one of the blocks is changed
		private void OnChildVisibleChanged(NodeData nodeData, bool IsShown)
		{
			// The group node is shown as long as at least one child block or block-type group is
			// visible.
			bool showNode = false;
			for (int i = 0; i < _NestedItems.Count; i++)
			{
				object currentNodeData = _NestedItems[i];
				if (currentNodeData is Block)
				{
					Block currentBlock = currentNodeData as Block;
					if (currentBlock.IsInstantiated)
					{
						showNode = true;
						break;
					}
				}
				else if (currentNodeData is BlockTypeGroup)
				{
					BlockTypeGroup currentBlockTypeGroup = currentNodeData as BlockTypeGroup;
					if (currentBlockTypeGroup.IsVisible)
					{
						showNode = true;
						break;
					}
				}
			}
			Node.Visible = showNode;

			// To set the textof type properly
			if (!_GUIController.InitSettings.IsTypeCollecting) // Normal output
			{
				Block sender = nodeData as Block;
				// If this is a block node
				if (sender != null) 
				{
					SetShowModeForInstanceNumber(sender);
				}
			}
		}

		private void SetShowModeForInstanceNumber(Block sender)
		{
			System.Collections.ArrayList blocks = _BlocksOfTheSameType[sender.AliasPrefix] as System.Collections.ArrayList;
			// Instance numbers only matter when several blocks share a prefix; with one
			// instantiated they are hidden, for example "AI" instead of "AI 1".
			if (blocks.Count > 1) 
			{
				int instantiatedBlocksOfType = 0;
				for (int i = 0; i < blocks.Count; i++)
				{
					Block block = blocks[i] as Block;
					if (block.IsInstantiated) 
					{
						instantiatedBlocksOfType += 1;
					}
				}
				Block.InstanceNrShowMode newMode;
				if (instantiatedBlocksOfType == 1) 
				{
					newMode = Block.InstanceNrShowMode.None;
				}
				else 
				{
					newMode = Block.InstanceNrShowMode.InTextOfType;
				}

				for (int i = 0; i < blocks.Count; i++)
				{
					Block block = blocks[i] as Block;
					block.BlockNumberShowMode = newMode;
					// Avoids the error: "The row is not contained in the node" raised by DataProxy when running first test
					// by raising the event what forces the immediate first visualisation of the node
					_GUIController.UpdateNode(block.Node);
				}
			}
		}
		#endregion private methods
	}
}
