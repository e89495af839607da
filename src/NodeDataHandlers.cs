/*
 * Delegate shapes through which a NodeData reports a changed column value or visibility change.
 */
using ZenbeFen.SDKModule;
using DevExpress.Utils;
using DevExpress.XtraTreeList;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    delegate void DataChangedHandler(NodeData sender, Columns columnIndex, object newValue);

    delegate void VisibilityChangedHandler(NodeData sender, bool IsShown);
}
