using DevExpress.Utils;
using DevExpress.XtraTreeList;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// Indexes of the tree-list columns.
    /// </summary>
    enum Columns : int
    {
        /// <summary>
        /// Values are tree-list column indexes, so their order must match the column order.
        /// </summary>
        BlockType = 0,
        Tag = 1,
        Target = 2,
        Actual = 3,
        Normal = 4,
        State = 5,

        /// <summary>
        /// Holds the number of columns because it follows the last index.
        /// </summary>
        COLUMNS_COUNT
    }

}
