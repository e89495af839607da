/*
 * Writes and removes the registry entries under HKEY_CLASSES_ROOT\CLSID that mark a COM-visible
 * type as a control, recording its type library GUID and a major.minor version in the type's class
 * key.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.FFBlockModeEditor {
    public sealed class ComRegisterHelper {
        private ComRegisterHelper() {
        }
        public static void Register(Type type) {
            string keyName = @"CLSID\" + type.GUID.ToString("B");
            // The CLSID key must already exist and be writable; if it doesn't exist, OpenSubKey
            // returns null and the next line throws.
            using (Microsoft.Win32.RegistryKey guidKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true)) {
                guidKey.CreateSubKey("Control").Close();

                using (Microsoft.Win32.RegistryKey miscKey = guidKey.CreateSubKey("MiscStatus")) {
                    miscKey.SetValue("", "131457");
                }

                using (Microsoft.Win32.RegistryKey tlbKey = guidKey.CreateSubKey("TypeLib")) {
                    Guid tlbGuid = Marshal.GetTypeLibGuidForAssembly(type.Assembly);
                    tlbKey.SetValue("", tlbGuid.ToString("B"));
                }

                using (Microsoft.Win32.RegistryKey verKey = guidKey.CreateSubKey("Version")) {
                    Version version = type.Assembly.GetName().Version;
                    string versionString = string.Format("{0}.{1}", version.Major, version.Minor);
                    if (versionString == "0.0") {
                        versionString = "1.0";
                    }
                    verKey.SetValue("", versionString);
                }
            }
        }
        public static void Unregister(Type type) {
            string keyName = @"CLSID\" + type.GUID.ToString("B");
            // Deletes the whole class key, including every subkey beneath it, not only the ones
            // Register added.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(keyName);
        }
    }
}
