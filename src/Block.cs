/*
 * Represents one block alias as a tree row that first watches only whether the block is
 * instantiable. When the device reports it instantiated (value 1), the row is shown and further
 * observers are registered for label, target (availability, handling, value), tag, actual, normal
 * and permitted. Each changed value is stored and pushed to subscribers by column. A user edit via
 * UpdateByUser pauses target-value observation until Commit writes the target or Rollback
 * re-registers it. The conflict flag is recomputed from target versus actual.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using SDKTYPELIBLib; 
using ZenbeFen.SDKModule.Common;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	/// <summary>
	/// Summary description for Block.
	/// </summary>
	internal sealed class Block : NodeData, IBridgeCallback
	{

		/// <summary>
		/// The IsInstantiable value that counts as instantiated; any other byte hides the row.
		/// </summary>
		private const byte c_Instantiated = 1;

		// Declare Delegate and Event as terms to raise a event while changing the handling of the block
		public delegate void HandlingChangedHandler(TreeListNode node, bool isWritable);
		/// <summary>
		/// Raised only when writability flips, and only if someone is subscribed; the rollback on
		/// losing write access also runs only in that case.
		/// </summary>
		public event HandlingChangedHandler HandlingChanged;
		public event VisibilityChangedHandler VisibilityChanged;

		#region private attributs

		/// <summary>
		/// Each handle is taken from HandlesFactory in the constructor; OnUpdate tells observations
		/// apart only by comparing iVariable against these.
		/// </summary>
		private readonly int _HandleForIsInstantiate;
		private readonly int _HandleForTag;
		private readonly int _HandleForTargetAvailable;
		private readonly int _HandleForTargetValue;
		private readonly int _HandleForTargetHandling;
		private readonly int _HandleForActual;
		private readonly int _HandleForNormal;
		private readonly int _HandleForPermitted;
		private readonly int _HandleForBlockLabel;
		private readonly DDNames _DDNames;
		private readonly bool _IsReverseMode;
		private readonly BlockTypeGroup _ParentGroup;
		private readonly string _Alias;

		/// <summary>
		/// True from a user edit that differs from the device value until Commit succeeds or
		/// Rollback runs; while true, the target-value observer is unregistered.
		/// </summary>
		private bool _IsDirty;
		private bool _StateConflict;
		private bool _IsInstantiated;
		private bool _IsWritable;
		public enum InstanceNrShowMode : byte {
			None = 0,
			RightAligned,
			InTextOfType
		}
		private InstanceNrShowMode _BlockNumberShowMode;
		private bool _TargetAvailable;
		/// <summary>
		/// _Target is what the row shows and may hold an unsaved user edit; _TargetFromDTMDataset
		/// holds the last value reported by the device or committed, and UpdateByUser compares
		/// against it.
		/// </summary>
		private RestrictedMode _Target;
		private RestrictedMode _TargetFromDTMDataset;
		private Mode _Actual;
		private Mode _Normal;
		private string _Tag;
		/// <summary>
		/// False until the first IsInstantiable update arrives, so that first update is processed
		/// even when it matches the default of not instantiated.
		/// </summary>
		private bool _UpdateInstantiated;

		/// <summary>
		/// Guards Begin/EndFullObservation so the full set of observers is registered or
		/// unregistered at most once per transition.
		/// </summary>
		private volatile bool _IsFullObservationEnabled;
		private string _Label;

		#endregion

		#region public members

		public readonly string InstanceNumberText;
		public readonly string AliasPrefix;

		public bool IsDirty { get { return _IsDirty; } }
		public bool StateConflict { get { return _StateConflict; } }
		public bool IsInstantiated { get { return _IsInstantiated; } }
		public bool IsWritable { get { return _IsWritable; } }

		public InstanceNrShowMode BlockNumberShowMode { get { return _BlockNumberShowMode; } set { _BlockNumberShowMode = value; } }

		/// <summary>
		/// Ctor. The row is created hidden, under the type group's node if there is one.
		/// </summary>
		public Block(BlockTypeGroup parentGroup, string alias, GUIController controller, InstanceNrShowMode showMode)
			: base(typeof(Block), controller)
		{
			_ParentGroup = parentGroup;
			_Alias = alias;
			_DDNames = new DDNames(alias);
			_IsReverseMode = controller.InitSettings.IsReverseMode;
			_BlockNumberShowMode = showMode;
			AliasPrefix = DDNames.ExtractAliasPrefix(alias);
			InstanceNumberText = _DDNames.InstanceNumber;

			_HandleForIsInstantiate = HandlesFactory.Next();
			_HandleForTag = HandlesFactory.Next();
			_HandleForTargetAvailable = HandlesFactory.Next();
			_HandleForTargetValue = HandlesFactory.Next();
			_HandleForTargetHandling = HandlesFactory.Next();
			_HandleForActual = HandlesFactory.Next();
			_HandleForNormal = HandlesFactory.Next();
			_HandleForPermitted = HandlesFactory.Next();
			_HandleForBlockLabel = HandlesFactory.Next();

			// Both start as an empty mode with restriction 0, so the first device value differs
			// and gets published.
			_Target = _TargetFromDTMDataset = new RestrictedMode(Mode.Empty, 0, _IsReverseMode);
			_Actual = _Normal = Mode.Empty;

			// A null parent group places the row at the top level instead of under a type group's
			// node.
			_Node = controller.Add(this, parentGroup == null ? null : parentGroup.Node);
		}

		/// <summary>
		/// Registers only the instantiable observer; the remaining observers wait until the block
		/// is reported instantiated.
		/// </summary>
		public void BeginObservation()
		{
			// start observation of visibility
			RegisterObserver(this, _DDNames.IsInstantiable, _HandleForIsInstantiate);
		}

		private void BeginFullObservation()
		{
			if (!_IsFullObservationEnabled)
			{
				_IsFullObservationEnabled = true;

				// start observation on the fly
				RegisterObserver(this, _DDNames.Block, _HandleForBlockLabel, ObserverType.Label);
				RegisterObserver(this, _DDNames.Target, _HandleForTargetAvailable, ObserverType.Available);
				RegisterObserver(this, _DDNames.Target, _HandleForTargetHandling, ObserverType.Handling);
				RegisterObserver(this, _DDNames.Target, _HandleForTargetValue);
				RegisterObserver(this, _DDNames.Tag, _HandleForTag);
				RegisterObserver(this, _DDNames.Actual, _HandleForActual);
				RegisterObserver(this, _DDNames.Normal, _HandleForNormal);
				RegisterObserver(this, _DDNames.Permitted, _HandleForPermitted);
			}
		}

		#endregion public members

		#region EndObservation

		private void EndFullObservation()
		{
			if (_IsFullObservationEnabled)
			{
				// stop observation
				UnRegisterObserver(_HandleForBlockLabel);
				UnRegisterObserver(_HandleForTargetAvailable);
				UnRegisterObserver(_HandleForTargetHandling);
				UnRegisterObserver(_HandleForTargetValue);
				UnRegisterObserver(_HandleForTag);
				UnRegisterObserver(_HandleForActual);
				UnRegisterObserver(_HandleForNormal);
				UnRegisterObserver(_HandleForPermitted);

				_IsFullObservationEnabled = false;
			}
		}

		public override void ShutDown()
		{
			// Full observers go first, then the instantiable one, and the row is removed last, so
			// no callback targets a removed node.
			EndFullObservation();
			UnRegisterObserver(_HandleForIsInstantiate);
			_GUIController.Remove(_Node);
		}

		#endregion EndObservation

		#region OnUpdate

		public void OnUpdate(int iVariable, ObserverType enObserver, object newValue)
		{
			switch (enObserver)
			{
				case ObserverType.Value:
					if(iVariable == _HandleForIsInstantiate)
					{
						// Reaction on Value from  _HandleForIsInstantiate
						byte isInstantiable = (byte)newValue;
						// Note1: Do not remove the updater, because still used for "Datenbruecke" block
						// Note2: Defect 29906 : to restrict updating columns to once, we ensure updates only happen for changed instantiations
						bool block_IsInstantiated = c_Instantiated == isInstantiable;
						// Example: the first update 0 passes because _UpdateInstantiated is false;
						// it hides the row, and EndFullObservation does nothing. A later 0 is
						// skipped. A 1 then shows the row and starts full observation.
						if (!_UpdateInstantiated || _IsInstantiated != block_IsInstantiated)
						{
							_UpdateInstantiated = true;

							// check below, because of Defect 29354 : Was "Object reference not set"
							if (this.Node.Tag == null) return;
							// The Tag check above returns before this assignment, so on a missing
							// tag the instantiated state and visibility stay as they were.
							_IsInstantiated = _Node.Visible = block_IsInstantiated;

							_GUIController.EnsureFirstFocusableIsFocused();
							// raising event
							if (VisibilityChanged != null) VisibilityChanged(this, _IsInstantiated);

							if (_IsInstantiated) BeginFullObservation();
							else EndFullObservation();
						}
					}
					else if(iVariable == _HandleForTag)
					{
						// Reaction on Value from _HandleForTag
						string tag = newValue as string;
						if(_Tag != tag)
						{
							_Tag = tag;
							InformSubscribers(Columns.Tag, _Tag);
						}
					}
					else if(iVariable == _HandleForTargetValue)
					{
						// Reaction on Value from _HandleForTargetValue
						byte state = (byte)newValue;
						if (_Target.State != state)
						{
							Mode mode = new Mode(state, _IsReverseMode);
							// A device value replaces both the shown and the reference target and
							// keeps the current restrictions. While the user edit is pending this
							// observer is unregistered, so device values cannot overwrite the
							// edit.
							_TargetFromDTMDataset = _Target = new RestrictedMode(mode, _Target.Restrictions, _IsReverseMode);
							InformSubscribers(Columns.Target, _Target);
							CheckStateConflictUpdate();
						}
					}
					else if(iVariable == _HandleForActual)
					{
						// Reaction on Value from _HandleForActual
						byte state = (byte)newValue;
						if (_Actual.State != state)
						{
							_Actual = new Mode(state, _IsReverseMode);							
							InformSubscribers(Columns.Actual, _Actual);
							CheckStateConflictUpdate();
						}
					}
					else if(iVariable == _HandleForNormal)
					{
						// Reaction on Value from _HandleForNormal
						byte state = (byte)newValue;
						if (_Normal.State != state)
						{
							_Normal = new Mode(state, _IsReverseMode);
							InformSubscribers(Columns.Normal, _Normal);
						}
					}
					else if(iVariable == _HandleForPermitted)
					{
						// Reaction on Value from _HandleForPermitted
						byte restriction = (byte)newValue;
						if (_Target.Restrictions != restriction)
						{
							// Restrictions are copied into both targets so the shown and reference
							// values stay in step.
							_Target.Restrictions = _TargetFromDTMDataset.Restrictions = restriction;
							InformSubscribers(Columns.Target, _Target);
						}
					}
					break;

				case ObserverType.Handling:
					Types.eHandling handling = (Types.eHandling)newValue;
					// Bit 0x02 of the handling decides writability; for example, 3 gives writable
					// and 1 gives read-only.
					bool to_be_IsWritable = ((int)handling & 0x02) != 0;

					if (_IsWritable != to_be_IsWritable) {
						_IsWritable = to_be_IsWritable;
						// raising event
						if (HandlingChanged != null) {
							// A pending edit is discarded before subscribers learn the block
							// became read-only.
							if (_IsDirty && !_IsWritable) {
								// Discard the current changes
								Rollback();
							}
							HandlingChanged(_Node, _IsWritable);
						}
					}
					break;

				case ObserverType.Available:
					// Availability is only recorded; nothing is published.
					bool available = (bool)newValue;
					if (_TargetAvailable != available) {
						_TargetAvailable = available;
					}
					break;

				case ObserverType.Label:
					string label = (string)newValue;
					if (_Label != label) {
						_Label = label;
						// The type text is rebuilt first because it depends on the new label.
						ComposeContentOfColumnType();
						InformSubscribers(Columns.BlockType, _ContentOfColumnType);
					}
					break;
			}
		}

		private void ComposeContentOfColumnType()
		{
			if (BlockNumberShowMode == InstanceNrShowMode.InTextOfType) {
				// With label L and instance number N this yields "L N"; the other modes show the
				// label alone.
				_ContentOfColumnType = _Label + " " + _DDNames.InstanceNumber;
			} else {
				_ContentOfColumnType = _Label;
			}
		}
		
		/// <summary>
		/// Returns whether an edit is pending. A value differing from the device value marks the
		/// row dirty. Choosing the device value again rolls back and republishes the target.
		/// </summary>
		public bool UpdateByUser(RestrictedMode newValue)
		{
			bool differsFromDevice = _TargetFromDTMDataset != newValue;
			_Target = newValue;

			if (differsFromDevice)
			{
				if (! _IsDirty)
				{
					// Only the first differing edit unregisters; repeated edits while dirty would
					// otherwise unregister an already removed handle.
					UnRegisterObserver(_HandleForTargetValue);
				}
				_IsDirty = true;
			}
			else
			{
				// If user has changed the mode and set it back, revert it.
				Rollback();
				InformSubscribers(Columns.Target, _Target);
			}
			return _IsDirty;
		}

		#endregion OnUpdate

		#region Commit/Rollback


		public void Commit()
		{
			// On failure the row stays dirty and target observation stays off, so the edit remains
			// pending.
			bool succeed = _GUIController.Container.WriteTarget(_DDNames.Target, _Target.State, _HandleForTargetValue);
			if (succeed)
			{
				// The written value is the device value now, which later edits compare with.
				_TargetFromDTMDataset = _Target;
				CheckStateConflictUpdate();

				// Device updates to the target resume only after the write has become the
				// reference value.
				RegisterObserver(this, _DDNames.Target, _HandleForTargetValue);
				_IsDirty = false;
			}
		}

		public void Rollback()
		{
			RegisterObserver(this, _DDNames.Target, _HandleForTargetValue);
			_IsDirty = false;
		}

		private void CheckStateConflictUpdate()
		{
			// Only a change of the conflict flag is published, which avoids redundant State column
			// updates.
			bool is_in_conflict = _Target.IsConflict(_Actual);
			if (_StateConflict != is_in_conflict) {
				_StateConflict = is_in_conflict;
				InformSubscribers(Columns.State, _StateConflict);
			}
		}

		#endregion Commit/Rollback

		#region ContentOfColumns

		public object[] Content
		{
			get 
			{
				// Note: Neede for in-text-node
				ComposeContentOfColumnType();
				
				// The element order follows the Columns order; Actual and Normal are passed as
				// text while Target is passed as the mode object.
				object[] content = 
								{
									_ContentOfColumnType,  //Columns.BlockType
									_Tag,                  //Columns.Tag
									_Target,               //Columns.Target
									_Actual.ToString(),    //Columns.Actual
									_Normal.ToString(),    //Columns.Normal
									_StateConflict,        //Columns.State
								};
				return content;
			}
		}

		#endregion ContentOfColumns
	}
}
