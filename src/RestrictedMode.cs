using System;
using System.Linq;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// 編集可能なモードの制限情報を伴うモード値。
    /// </summary>
    /// <remarks>
    /// これらは、<see cref="Mode"/> 構造体に定義されている ModeBit 列挙型を
    /// 含むビットフィールドの値を表す。
    /// ８種の Mode 状態フラグのそれぞれの bit は論理値を表し、
    /// 位置関係は Mode.ToBit メソッドなどで調べられる。
    /// </remarks>
    sealed internal class RestrictedMode : Mode
    {
        /// <summary>
        /// FFのBLOCKのモード設定。
        /// </summary>
        byte _Restrictions;

        /// <summary> 指定したモード値から新しいインスタンスを構築する。
        /// </summary>
        /// <param name="target">初期化に使用するFFBLOCK のMODE値。</param>
        /// <param name="restrictions">編集可能な各モード状態を表すビットフィールド。</param>
        /// <param name="isReverseMode">RESTRICT PERMIT ORDER設定しているかどうかのフラグ。</param>
        public RestrictedMode(Mode target, byte restrictions, bool isReverseMode) : base(target, isReverseMode)
        { _Restrictions = restrictions; }

        public static readonly RestrictedMode FullRestriction = new RestrictedMode(Empty, 0, false);

        /// <summary>
        /// チェック操作をアクションとして適用し、変更前の状態に応じて
        /// 他のモードビットを自動補正した新しい値を返す。
        /// </summary>
        /// <param name="oldMode"></param>
        /// <param name="position"></param>
        /// <param name="isChecking"></param>
        /// <returns></returns>
        public static RestrictedMode ModifyWithAutoCorrection(RestrictedMode oldMode, BitPositions position, bool isChecking)
            // nature：チェックしたことをcorrectionする
        {
            // The base state is taken from the value before the click, not after. Each correction
            // below depends on where the mode came from.
            var newState = (Modes)oldMode.State;
            // we can fetch a oldBaseState as a ResultingState.
            ResultingState.States oldBaseState = ResultingState.FromMode(oldMode);
            // we have just retouched.
            Action.Actions action = Action.ToAction(position, isChecking);
            // Get new state.
            newState = Action.PerformAction(newState, action);
            // if old mode is Out...
            switch (oldBaseState)
            {
                // From a ROut base state, turning on RCas clears ROut. Clearing Auto drops ROut
                // and Cas too, because neither remains valid without Auto. Turning on Man clears
                // Auto.
                case ResultingState.States.ROut:
                    switch (action)
                    {
                        case Action.Actions .S1: // RCas or RCas Man
                            newState = Action.PerformAction(newState, Action.Actions.R0); // Cas or Cas Man
                            break;
                        case Action.Actions.R3: // Auto or Auto Man
                            // if you off Auto from Out
                            newState = Action.PerformAction(newState, Action.Actions.R0);
                            newState = Action.PerformAction(newState, Action.Actions.R2);
                            // -> Man or Unknown
                            break;
                        case Action.Actions.S4: // Man or Man
                            newState = Action.PerformAction(newState, Action.Actions.R3);
                            break;
                    }
                    break;
                // From an RCas base state, the rules match the ROut branch with RCas and ROut
                // swapped.
                case ResultingState.States.RCas:
                    switch (action)
                    {
                        case Action.Actions.S0: // Out or Out Man
                            newState = Action.PerformAction(newState, Action.Actions.R1);
                            break;
                        case Action.Actions.R3: // Auto or Auto Man
                            // if you off Auto from Out
                            newState = Action.PerformAction(newState, Action.Actions.R1);
                            newState = Action.PerformAction(newState, Action.Actions.R2);
                            // -> Man or Unknown
                            break;
                        case Action.Actions.S4: // Man or Man
                            newState = Action.PerformAction(newState, Action.Actions.R3);
                            break;
                    }
                    break;
                case ResultingState.States.Cas:
                    switch (action)
                    {
                        case Action.Actions.R3: // Auto or Auto Man
                            newState = Action.PerformAction(newState, Action.Actions.R2);
                            // -> Man or Unknown
                            break;
                        case Action.Actions.S4: // Man or Man
                            newState = Action.PerformAction(newState, Action.Actions.R3);
                            break;
                    }
                    break;
                case ResultingState.States.Auto:
                    switch (action)
                    {
                        case Action.Actions.S4: // Auto Man
                            // if you on Man from Auto
                            newState = Action.PerformAction(newState, Action.Actions.R3);
                            // -> Man or Unknown
                            break;
                    }
                    break;
                case ResultingState.States.Man:
                    switch (action)
                    {
                        // Clearing Man while in the Man state also clears ROut, RCas and Cas. This
                        // leaves no combination that needs Auto.
                        case Action.Actions.R4: // Auto
                            // if you off Man from Auto
                            newState = Action.PerformAction(newState, Action.Actions.R0);
                            newState = Action.PerformAction(newState, Action.Actions.R1);
                            newState = Action.PerformAction(newState, Action.Actions.R2);
                            // -> Man or Unknown
                            break;
                        case Action.Actions.S3:
                            newState = Action.PerformAction(newState, Action.Actions.R4);
                            break;
                    }
                    break;
                // The Empty constant is never returned by FromMode, because Masks.Empty equals
                // Masks.Cas and Cas is tested first. FromMode returns Empty only from the final
                // else.
                case ResultingState.States.Empty: // This will results empty.
                    switch (action)
                    {
                        // Turning on ROut, RCas or Cas from an empty base also sets Auto, since
                        // every mask for those states contains the Auto bit.
                        case Action.Actions.S0:
                        case Action.Actions.S1:
                        case Action.Actions.S2:
                            newState = Action.PerformAction(newState, Action.Actions.S3);
                            break;
                    }
                    break;
            }

            // Return.
            var newMode = new Mode((byte)newState, oldMode.IsReverseMode);
            // The restrictions and the reverse flag are carried over unchanged. Only the state
            // byte is replaced, and a new instance is returned rather than modifying oldMode.
            return new RestrictedMode(newMode, oldMode.Restrictions, oldMode.IsReverseMode);
        }
        #region 公開メンバ

        /// <summary> 現在のFFBLOCKで編集可能なモードを表すビット群。
        /// </summary>
        public byte Restrictions
        {
            get { return _Restrictions; }
            set { _Restrictions = value; }
        }

        /// <summary>
        /// A conflict means the actual state byte differs from the single resolved mode. The
        /// comparison is not against the full target bit set.
        /// </summary>
        public bool IsConflict(Mode actual)
        {
            return actual.State != (byte)ExtractResultingMode();
        }

        public Modes ExtractResultingMode()
        {
            Modes resultingMode;
            bool[] singleStateFlags = Mode.ToSingleStates(this);
            // OOS overrides everything. If its bit is set, the result is OOS whatever the other
            // bits are.
            if (singleStateFlags[(int)BitPositions.OOS])
            { resultingMode = Modes.OOS; }
            else
            {
                ResultingState.States baseState = ResultingState.FromMode(this);
                switch (baseState)
                {
                    case ResultingState.States.ROut: resultingMode = Modes.ROut; break;
                    case ResultingState.States.RCas: resultingMode = Modes.RCas; break;
                    case ResultingState.States.Cas: resultingMode = Modes.Cas; break;
                    case ResultingState.States.Auto: resultingMode = Modes.Auto; break;
                    case ResultingState.States.Man: resultingMode = Modes.Man; break;
                    // An empty base resolves to Auto.
                    default: resultingMode = Modes.Auto; break;
                }
            }
            return resultingMode;
        }

        #endregion
    }

    /// <summary>
    /// モード値のビットから、現在の基底状態がどれかを求める。
    /// </summary>
    sealed internal class ResultingState
    {
        /// <summary>
        /// ８種の Mode 状態フラグのビットから、３状態のマスクされたビットを
        /// 求めるための各々のビットをマークしたビットフィールドの値を保持する。
        /// </summary>
        public sealed class Masks
        {
            /// <summary>
            /// The masks are tested in declaration order, and the order matters. For example, 0x09
            /// is bits 0 and 3 (ROut with Auto). Since 0x08 (Auto alone) is a subset of it, testing
            /// Auto first would hide ROut.
            /// </summary>
            public static readonly byte ROut = 0x09;
            public static readonly byte RCas = 0x0a;
            public static readonly byte Cas = 0x0c;
            public static readonly byte Auto = 0x08;
            public static readonly byte Man = 0x10;
            /// <summary>
            /// This has the same value as Cas.
            /// </summary>
            public static readonly byte Empty = 0x0c;
        }

        /// <summary>
        /// モード値から求めた基底状態を表す。
        /// </summary>
        public enum States : int
        {
            /// <summary>
            /// ROut 状態。
            /// </summary>
            ROut = 0,
            /// <summary>
            /// RCas状態。
            /// </summary>
            RCas = 1,
            /// <summary>
            /// Cas状態。
            /// </summary>
            Cas = 2,
            /// <summary>
            /// Auto状態。
            /// </summary>
            Auto = 3,
            /// <summary>
            /// Man状態。
            /// </summary>
            Man = 4,
            /// <summary>
            /// !auto !cas !overに相当。
            /// </summary>
            Empty = 5
        }

        /// <summary>
        /// このメソッドの目的は、マスクされたビットフィールドから
        /// 対応する基底状態の定数を返すこと。
        /// </summary>
        /// <returns>式の評価結果の値。</returns>
        static public ResultingState.States FromMode(Mode mode)
        {
            ResultingState.States result;
            byte actual = mode.State;

            // The first mask whose bits are all present wins. For example, state 0x0b contains
            // 0x09, so it reads as ROut even though 0x0a also matches.
            if ((actual & ResultingState.Masks.ROut) == ResultingState.Masks.ROut)
            { result = ResultingState.States.ROut; }
            else if ((actual & ResultingState.Masks.RCas) == ResultingState.Masks.RCas)
            { result = ResultingState.States.RCas; }
            else if ((actual & ResultingState.Masks.Cas) == ResultingState.Masks.Cas)
            { result = ResultingState.States.Cas; }
            else if ((actual & ResultingState.Masks.Auto) == ResultingState.Masks.Auto)
            { result = ResultingState.States.Auto; }
            else if ((actual & ResultingState.Masks.Man) == ResultingState.Masks.Man)
            { result = ResultingState.States.Man; }
            else
            { result = ResultingState.States.Empty; }

            return result;
        }
    }
}
