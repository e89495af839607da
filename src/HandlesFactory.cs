/*
 * Hands out integer handles from one process-wide counter. Each Next call returns the current
 * counter and advances it by the number reserved, so a caller of Next(n) owns the n consecutive
 * values that start at the result.
 */
using System;

using ZenbeFen.SDKModule.FFBlockModeEditor;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// Bridgeを通過するメッセージを構築する際に使用するHandle、FieldNo、EnumItemNo
    /// などのHandle系の値をEnum以外から作成する時に渡して使用する。
    /// Next()は別パッケージから呼出すために公開している。
    /// </summary>
    sealed internal class HandlesFactory
    {
        static int _NextHandle = 0;

        HandlesFactory()
        { }

        /// <summary>
        /// 新しいハンドルを返す。
        /// </summary>
        /// <returns></returns>
        static public int Next()
        { return Next(1); }

        /// <summary>
        /// 新しいハンドルを返す。
        /// </summary>
        /// <param name="reserve"></param>
        /// <returns></returns>
        static public int Next(int reserve)
        {
            if (reserve <= 0)
            {
                throw new ArgumentOutOfRangeException("reserve must be > 0");
            }
            // Comparing against int.MaxValue - reserve keeps the check itself from overflowing,
            // because reserve is already known to be positive. For example, a counter at
            // int.MaxValue - 1 with reserve 2 throws.
            if (_NextHandle > int.MaxValue - reserve) // 端数を無駄にするより極稀にExceptionを。
            { throw new Exception("Too much hadles are used. Needed collection of unused handles."); }
            // With the counter at 0, Next(3) returns 0 and leaves the counter at 3, so the next
            // Next() returns 3.
            int result = _NextHandle;
            _NextHandle += reserve;
            return result;
        }
    }
}
