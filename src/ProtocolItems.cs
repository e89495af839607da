using DevExpress.XtraTreeList;
using DevExpress.Utils;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
}
