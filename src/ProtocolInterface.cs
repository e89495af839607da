/*
 * Contract between the editor logic and its host: the host registers per-handle observers and
 * writes targets, then relays each update to the IBridgeCallback registered for that handle, with
 * ObserverType naming the attribute.
 */
using DevExpress.XtraTreeList;
using DevExpress.Utils;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    public enum ObserverType
    {
        Label = 0,
        Value = 1,
        Handling = 2,
        Available = 3,
        Menu = 4
    };

    interface IBlockModeEditorContainer
    {
        void SetAccess(bool IsOnline);
        bool RegisterObserver(string prefix, IBridgeCallback callBackReceiver, string name, int handle, ObserverType attribute);
        bool UnRegisterObserver(string prefix, int handle);
        bool WriteTarget(string DDVariableName, byte value, int handle);
    }

    interface IBridgeCallback
    {
        void OnUpdate(int handle, ObserverType observer, object newValue);
    }
}
