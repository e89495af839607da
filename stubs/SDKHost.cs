// Stand-in for the SDK host: the frame that loads the module (CWGenericSDKModule), its type library
// (SDKTYPELIBLib), its job manager and common types, and the device behind it. None of these can be
// had here. The device is a store of variables (name + observer kind -> value) filled from a data
// file; observers report the current value and each change. Only what the module calls is here,
// plus the host-side entry points the example host needs (init string, SDK manager, initialize,
// lock/unlock).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace SDKTYPELIBLib
{
    public enum enumSDKStdAttributeObserver
    {
        SDK_STDATTR_OBSERVER_VALUE,
        SDK_STDATTR_OBSERVER_LABEL,
        SDK_STDATTR_OBSERVER_AVAILABLE,
        SDK_STDATTR_OBSERVER_HANDLING,
        SDK_STDATTR_OBSERVER_MENU
    }

    public enum enumSDKAccessType
    {
        cdAccessTypeOffline,
        cdAccessTypeOnline
    }

    public interface ISDKUserInteraction
    {
        void ErrorMessage(string moduleName, string message);
    }
}

namespace ZenbeFen.SDKModule.Common
{
    public sealed class Types
    {
        /// <summary>Access rights of a device variable; bit 0x02 marks it writable.</summary>
        public enum eHandling
        {
        }
    }
}

namespace ZenbeFen.JobManager
{
    public class clsJobManager
    {
        public clsJobManager(bool option, int id, Type moduleType, string moduleName)
        {
        }
    }
}

namespace CWGenericSDKModule
{
    public interface IXPObserverCallback
    {
        void OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
    }

    /// <summary>
    /// The SDK manager that the host hands to the module, with the device's variables behind it.
    /// </summary>
    public class SDKHost
    {
        private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();
        private readonly List<CWSingleObserver> _Running = new List<CWSingleObserver>();

        private static string Key(string name, enumSDKStdAttributeObserver kind)
        {
            return kind + "|" + name;
        }

        public bool Contains(string name, enumSDKStdAttributeObserver kind)
        {
            return _Values.ContainsKey(Key(name, kind));
        }

        public object Get(string name, enumSDKStdAttributeObserver kind)
        {
            object value;
            _Values.TryGetValue(Key(name, kind), out value);
            return value;
        }

        /// <summary>Stores a value and reports it to the running observers of that variable.</summary>
        public void Set(string name, enumSDKStdAttributeObserver kind, object value)
        {
            _Values[Key(name, kind)] = value;
            foreach (CWSingleObserver observer in _Running.ToArray())
            {
                if (observer.Name == name && observer.Kind == kind && _Running.Contains(observer))
                {
                    observer.Report(value);
                }
            }
        }

        internal void Start(CWSingleObserver observer)
        {
            _Running.Add(observer);
            observer.Report(Get(observer.Name, observer.Kind));
        }

        internal void Stop(CWSingleObserver observer)
        {
            _Running.Remove(observer);
        }

        /// <summary>
        /// Reads a data file: one variable a line, "name | kind | type | value", where kind is Value,
        /// Label, Available, Handling or Menu and type is byte, string, bool, handling or menu.
        /// A menu value lists its entries as "name:objectType" separated by ';'.
        /// Empty lines and lines starting with '#' are skipped.
        /// </summary>
        public void Load(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                {
                    continue;
                }
                string[] fields = text.Split(new char[] { '|' }, 4);
                if (fields.Length != 4)
                {
                    throw new FormatException("Expected 'name | kind | type | value' in line: " + line);
                }
                var kind = (enumSDKStdAttributeObserver)Enum.Parse(typeof(enumSDKStdAttributeObserver),
                    "SDK_STDATTR_OBSERVER_" + fields[1].Trim(), true);
                Set(fields[0].Trim(), kind, Parse(fields[2].Trim(), fields[3].Trim()));
            }
        }

        private static object Parse(string type, string value)
        {
            switch (type)
            {
                case "byte": return byte.Parse(value, CultureInfo.InvariantCulture);
                case "string": return value;
                case "bool": return bool.Parse(value);
                case "handling": return (ZenbeFen.SDKModule.Common.Types.eHandling)int.Parse(value, CultureInfo.InvariantCulture);
                case "menu":
                    string[] entries = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // Column 0 holds the entry's name, column 2 its object type.
                    object[,] menu = new object[entries.Length, 3];
                    for (int i = 0; i < entries.Length; i++)
                    {
                        string[] entry = entries[i].Split(':');
                        menu[i, 0] = entry[0].Trim();
                        menu[i, 2] = short.Parse(entry[1], CultureInfo.InvariantCulture);
                    }
                    return menu;
                default: throw new FormatException("Unknown type '" + type + "'");
            }
        }
    }

    /// <summary>Observes one variable of the device for one kind and reports to its callback.</summary>
    public class CWSingleObserver
    {
        private readonly IXPObserverCallback _Callback;
        private readonly int _Handle;
        internal readonly string Name;
        internal readonly enumSDKStdAttributeObserver Kind;

        public CWSingleObserver(enumSDKAccessType accessType, string name, IXPObserverCallback callback, int handle,
            ZenbeFen.JobManager.clsJobManager jobManager, enumSDKStdAttributeObserver[] attributes)
        {
            Name = name;
            Kind = attributes[0];
            _Callback = callback;
            _Handle = handle;
        }

        internal void Report(object value)
        {
            _Callback.OnUpdate(_Handle, Kind, value);
        }
    }

    /// <summary>Runs the observers of one module, each under a key.</summary>
    public class ComponentManager
    {
        private readonly CWBaseSDKControl _Control;
        private readonly Dictionary<string, CWSingleObserver> _Components = new Dictionary<string, CWSingleObserver>();

        internal ComponentManager(CWBaseSDKControl control)
        {
            _Control = control;
        }

        /// <summary>Starts the observer, replacing one under the same key; false if the device lacks the variable.</summary>
        public bool AddComponent(string key, CWSingleObserver observer)
        {
            RemoveComponent(key);
            SDKHost host = _Control.SDKManager as SDKHost;
            if (host == null || !host.Contains(observer.Name, observer.Kind))
            {
                return false;
            }
            _Components[key] = observer;
            host.Start(observer);
            return true;
        }

        public bool RemoveComponent(string key)
        {
            CWSingleObserver observer;
            if (!_Components.TryGetValue(key, out observer))
            {
                return false;
            }
            _Components.Remove(key);
            SDKHost host = _Control.SDKManager as SDKHost;
            if (host != null)
            {
                host.Stop(observer);
            }
            return true;
        }
    }

    /// <summary>Base of a module's control, as the host frame creates and drives it.</summary>
    public class CWBaseSDKControl : UserControl
    {
        private readonly ComponentManager _ComponentManager;

        public CWBaseSDKControl(bool isModule)
        {
            _ComponentManager = new ComponentManager(this);
        }

        public string InitString { get; set; }

        public object SDKManager { get; set; }

        protected ComponentManager ComponentManager
        {
            get { return _ComponentManager; }
        }

        /// <summary>Host side: the module is set up (init string and SDK manager handed over).</summary>
        public void Initialize()
        {
            OnInitialized();
        }

        public void Lock()
        {
            OnLock();
        }

        public void Unlock()
        {
            OnUnlock();
        }

        protected virtual void OnInitialized()
        {
        }

        protected virtual void OnLock()
        {
        }

        protected virtual void OnUnlock()
        {
        }

        /// <summary>Writes a variable's value to the device; false if the device lacks it.</summary>
        protected bool WriteValue(enumSDKAccessType accessType, string entryPoint, string name, object value)
        {
            SDKHost host = SDKManager as SDKHost;
            if (host == null || !host.Contains(name, enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_VALUE))
            {
                return false;
            }
            host.Set(name, enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_VALUE, value);
            return true;
        }
    }
}
