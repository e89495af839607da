using ZenbeFen.SDKModule.Common;
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	/// <summary>
	/// RootMenu.
	/// </summary>
	internal sealed class RootMenu : NodeData, IBridgeCallback
	{
		#region RootMenu
		
		#region Private members
		/// <summary>
		/// Value in column 2 of the first menu entry that marks the entries as menus.
		/// </summary>
		private const short c_sdkOTMenu = 2;
		private readonly string _EntryPoint;
		private readonly System.Collections.ArrayList _Groups;
		private readonly int _Handle;
		private bool _UpdateReceived;
		#endregion Private members

		#region public methods
		public RootMenu(GUIController controller) : base(typeof(RootMenu), controller)
		{
			// init strings
			_EntryPoint = _GUIController.InitSettings.EntryPoint;

			// SDK-related variables
			_Handle = HandlesFactory.Next();

			// variables used in beginobservers
			_Groups = new System.Collections.ArrayList();
			_UpdateReceived = false;
		}

		public void BeginObservers()
		{
			RegisterObserver(this, _EntryPoint, _Handle, ObserverType.Menu);
		}

		public override void ShutDown()
		{
			UnRegisterObserver(_Handle);
			_UpdateReceived = false;
			foreach (Group group in _Groups)
			{
				group.ShutDown();
			}
			_Groups.Clear();
		}
		#endregion public methods

		#region private methods
		public void OnUpdate(int iVariable, ObserverType enObserver, object newValue)
		{
			switch (enObserver)
			{
				case ObserverType.Menu:
					// The menu structure is built only once, even if the SDK reports again.
					if(iVariable == _Handle && !_UpdateReceived)
					{
						_UpdateReceived = true;
						// structure of the config data:
						// 0		1		2
						//
						// ~od*~Comode on~\~Data [0,1,2]~\~Typ~\~Soll~\~Ist~\~Normal~\~Konflik

						Array restuple = newValue as Array;
						int groupCount = restuple.GetLength(0);
						// An empty menu creates no groups.
						if (groupCount == 0)
						{
							return;
						}
						string[] groups = new string[groupCount];
						for (int i = 0; i < groupCount; i++)
						{
							groups[i] = restuple.GetValue(i, 0) as string;
						}
						// find structure of te configdata:
						// 1. plain list of menus: ( ~od*~Comode on~\~_EntryPoint~\ )
						// 2. eigther menus and blocks: ( ~od*~Comode on~\~_EntryPoint~\~Geber HC 1~$oT¤S~$®.BKwStLk§$Break 1~\ )
						// 3. or plain list of blocks: ( ~od*~Comode on~\~_EntryPoint~\~Geber HC 1~$oT¤S~$®.BKwStLk§$Break 1~\ )
						bool isMenusOnly = CheckContentisMenusOnly(restuple);
						if (isMenusOnly)
						{
							CreateGroups(groups);
						}
						else
						{
							// dummy group for test cases and top level blocks
							// it simply serves as a parent to forward public methods
							Group group = new Group(_EntryPoint, _GUIController, true);
							group.RegisterObservers();
							_Groups.Add(group);
						}
					}
					break;
			}
		}

		private bool CheckContentisMenusOnly(Array array)
		{
			return (short)array.GetValue(0,2) == c_sdkOTMenu;
		}

		// This method creates the groups and blocks out of the configdata interpreted by OnUpdate
		internal void CreateGroups(string[] menuNames)
		{
			// BeginUpdate and EndUpdate wrap the group creation into one batch for the tree.
			_GUIController.BeginUpdate();
			for (int i = 0; i < menuNames.Length; i++)
			{
				string name = menuNames[i];
				Group group = new Group(name, _GUIController);
				group.RegisterObservers();
				// create a list where the groups can be subscribed that they can be unregistered for observers
				_Groups.Add(group);
			}
			_GUIController.EndUpdate();
		}
		#endregion private methods
		#endregion RootMenu
	}
}
