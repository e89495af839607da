/*
 * Translates observer kinds between the module's ObserverType and the SDK's
 * enumSDKStdAttributeObserver, one to one for Value, Label, Available, Handling and Menu.
 */
using SDKTYPELIBLib;
using ZenbeFen.SDKModule.Common;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	/// <summary>
	/// ObserverType-Converter.
	/// </summary>
	public sealed class ObserverTypeConverter
	{
		private ObserverTypeConverter()
		{
		}

		/// <summary>
		/// Any unlisted module kind falls back to the SDK value observer.
		/// </summary>
		public static enumSDKStdAttributeObserver ToSDK(ObserverType moduleObserver)
		{
			switch (moduleObserver)
			{
				case ObserverType.Value:
					return enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_VALUE;
				case ObserverType.Label:
					return enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_LABEL;
				case ObserverType.Available:
					return enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_AVAILABLE;
				case ObserverType.Handling:
					return enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_HANDLING;
				case ObserverType.Menu:
					return enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_MENU;
				default:
					return enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_VALUE;
			}
		}

		/// <summary>
		/// Any unlisted SDK observer maps back to Value, mirroring ToSDK, so unknown kinds behave
		/// like value updates.
		/// </summary>
		public static ObserverType FromSDK(enumSDKStdAttributeObserver SDKObserver)
		{
			switch (SDKObserver)
			{
				case enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_VALUE:
					return ObserverType.Value;
				case enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_LABEL:
					return ObserverType.Label;
				case enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_AVAILABLE:
					return ObserverType.Available;
				case enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_HANDLING:
					return ObserverType.Handling;
				case enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_MENU:
					return ObserverType.Menu;
				default:
					return ObserverType.Value;
			}
		}
	}
}
