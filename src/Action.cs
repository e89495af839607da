/*
 * Turns a check or uncheck of one mode box into an action that sets or clears one flag of a Modes
 * value, then applies that action. ToAction picks the action from the bit position and the check
 * state. PerformAction returns the flags with that one flag changed. Callers chain the two:
 * RestrictedMode.ModifyWithAutoCorrection does so for the user's action and again for each
 * correcting step.
 */
using System;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// モード設定ビット（ＲＯ，ＲＣ，Ｃ，Ａ，Ｍ，ＯＯＳ）をチェック制御するためのクラス。
    /// </summary>
    internal sealed class Action
    {
        #region 公開メソッド

        public enum Actions : int
        {
            /// <summary>
            /// An R action clears a mode flag and an S action sets one. The digit follows the
            /// ModeTexts bit position, so positions 5 (LO) and 6 (Init) have no action of their
            /// own.
            /// </summary>
            R0 = 0, R1, R2, R3, R4, R7, S0, S1, S2, S3, S4, S7, NoCorrection
        }

        // CheckEditのポジションとステートからアクションに変換する。
        public static Actions ToAction(BitPositions position, bool isChecking)
        {
            Actions action;
            switch (position)
            {
                case BitPositions.ROut: action = isChecking ? Actions.S0 : Actions.R0; break;
                case BitPositions.RCas: action = isChecking ? Actions.S1 : Actions.R1; break;
                case BitPositions.Cas: action = isChecking ? Actions.S2 : Actions.R2; break;
                case BitPositions.Auto: action = isChecking ? Actions.S3 : Actions.R3; break;
                case BitPositions.Man: action = isChecking ? Actions.S4 : Actions.R4; break;
                case BitPositions.OOS: action = isChecking ? Actions.S7 : Actions.R7; break;
                // LO, Init and any other position map to NoCorrection, which PerformAction treats
                // as no change.
                default: action = Actions.NoCorrection; break;
            }
            return action;
        }

        #endregion

        /// <summary>
        /// Works on a copy of oldModes and changes at most one flag. NoCorrection falls through
        /// every case and returns the input unchanged. Setting a flag that is already set, or
        /// clearing one that is already clear, also leaves the value as it was.
        /// </summary>
        public static Modes PerformAction(Modes oldModes, Actions action)
        {
            Modes newModes = oldModes;
            switch (action)
            {
                // Masking with the complement clears only the named flag and keeps the rest. For
                // example, Auto|Man with R3 gives Man.
                case Actions.R0: newModes = newModes & ~Modes.ROut; break;
                case Actions.R1: newModes = newModes & ~Modes.RCas; break;
                case Actions.R2: newModes = newModes & ~Modes.Cas; break;
                case Actions.R3: newModes = newModes & ~Modes.Auto; break;
                case Actions.R4: newModes = newModes & ~Modes.Man; break;
                case Actions.S0: newModes = newModes | Modes.ROut; break;
                case Actions.S1: newModes = newModes | Modes.RCas; break;
                case Actions.S2: newModes = newModes | Modes.Cas; break;
                case Actions.S3: newModes = newModes | Modes.Auto; break;
                case Actions.S4: newModes = newModes | Modes.Man; break;
                case Actions.R7: newModes = newModes & ~Modes.OOS; break;
                case Actions.S7: newModes = newModes | Modes.OOS; break;
            }
            return newModes;
        }
    }
}
