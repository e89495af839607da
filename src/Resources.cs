using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	internal sealed class Resources
	{
		public enum Icons
		{
			/// <summary>
			/// Values start at 1 so each value matches its field index in the reflection loop of
			/// the static constructor.
			/// </summary>
			Empty = 1,
			X,
			X_Focused,
			Dirty,
			Dirty_Focused,
		}

		#region private members
		private static readonly Hashtable _Images;
		public static readonly string Help;
		// Used in succeding applications of this SDK
		private const string _PathToResources = "ZenbeFen.SDKModule.FFBlockModeEditor.Resources";
		// Required in GUITestContainer
		private const string _PathToResourcesByTesting = "GUITestContainer.ReferencedCode.Resources";
		#endregion private members

		#region public methods
		private Resources()
		{
		}

		static Resources()
		{
			// VERY IMPORTANT: The following four components are vital for loading the non compiled resources
			// <Global.Namespace>.<DirWhereResourcesAre>.<NameOfResource>.<ResourceType(e.g. ico)>
			// e.g. GUITestContainer.ReferencedCode.Resources.Dirty.ico
			// "ReferencedCode" is based on the Resources directory in the Global Namespace
			Assembly assembly = Assembly.GetExecutingAssembly();

			// add icon images to the store
			_Images = new Hashtable();
			System.Reflection.FieldInfo[] iconList = typeof(Icons).GetFields();
			// Index 0 of GetFields is the enum's value__ field, so the loop starts at 1 and each i
			// equals the icon's enum value.
			for (int i = 1; i < iconList.Length; i++)
			{
				Stream resstream = SafeGetResStream(assembly, iconList[i].Name + ".ico");
				// A missing icon is skipped, and GetIcon then returns null for it.
				if(resstream != null)
				{
					Icon icon = new Icon(resstream);
					_Images.Add(i, icon);
					resstream.Dispose();
				}
			}

			// load help data
			Stream resStreamHelp = SafeGetResStream(assembly, "InitStringHelp.txt");
			// Help stays null when the help resource is not found.
			if(resStreamHelp != null)
			{
				using (StreamReader srHelp = new StreamReader(resStreamHelp))
				{
					Help = srHelp.ReadToEnd();
				}
			}
		}
		private static Stream SafeGetResStream(Assembly assembly, string suffix)
		{
			//Passes null if nothing found
			Stream resstream;
			// Used in succeding applications of this SDK
			string names = string.Format("{0}.{1}", _PathToResources, suffix);
			// The product resource path is tried first, then the test container path; null when
			// neither exists.
			resstream = assembly.GetManifestResourceStream(names);
			if(resstream == null)
			{
				// Required in GUITestContainer
				names = string.Format("{0}.{1}", _PathToResourcesByTesting, suffix);
				resstream = assembly.GetManifestResourceStream(names);
			}
			return resstream;
		}

		public static Icon GetIcon(Icons index)
		{
			return _Images.ContainsKey((int)index) ? _Images[(int)index] as Icon : null;
		}
		#endregion public methods
	}
}
