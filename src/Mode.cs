/*
 * Mode packs eight mode flags into one byte, bit 0 for ROut up to bit 7 for OOS, and converts
 * between that byte, a bool array and display text built from ModeTexts strings. From_String finds
 * each mode name in a string by substring search and builds a Mode with the reverse order set.
 * ToString lists the set flags joined by the delimiter, in forward or reverse order, and caches
 * the text on the instance. Equality and hashing use only State, so two Modes that differ only in
 * IsReverseMode compare equal.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// Represents Mode of Control Strategy Block
    /// </summary>
    internal class Mode
    {
        #region Constants -----------------------------------------------------
        /// <summary>
        /// Matches the eight bits of State and sets the length of the array that ToSingleStates
        /// returns.
        /// </summary>
        public const int c_ItemsCount = 8;
        /// <summary>
        /// Has State 0, so its text is the empty string.
        /// </summary>
        public static readonly Mode Empty;
        #endregion ------------------------------------------------------------

        #region Private Initialization Fields ---------------------------------
        /// <summary>
        /// The trimming in ToString removes exactly this many characters, so changing this text
        /// changes what gets cut.
        /// </summary>
        private static readonly string _Delimiter;

        /// <summary>
        /// Counts every string built by the private ToString and appears only in its console
        /// output.
        /// </summary>
        private static int s_Counter;
        #endregion ------------------------------------------------------------

        #region Fields --------------------------------------------------------
        public readonly byte State;
        public readonly bool IsReverseMode;

        /// <summary>
        /// Stays null until ToString first runs or the copy constructor fills it.
        /// </summary>
        private string _AsString;
        #endregion ------------------------------------------------------------

        #region Construction and Finalization ---------------------------------
        static Mode()
        {
            s_Counter = 0;
            // The delimiter and counter are set before Empty is built, so they are ready when
            // Empty is first used.
            _Delimiter = " | ";

            Empty = new Mode(0, false);
        }
        #endregion ------------------------------------------------------------

        #region Static Methods ------------------------------------------------
        /// <summary>
        /// Create new object of Mode class from string.
        /// </summary>
        public static Mode From_String(string text)
        {
            // A null text throws here. ROut is tested before the RCas text is masked below, so
            // masking cannot hide it.
            bool ROut = text.IndexOf(ModeTexts.ROut) != -1;
            bool RCas = text.IndexOf(ModeTexts.RCas) != -1;
            
            if (RCas)
            {
                // Masking the RCas text means the later searches, Cas among them, can no longer
                // match characters inside it.
                text = text.Replace(ModeTexts.RCas, "---");
            }

            bool Cas  = text.IndexOf(ModeTexts.Cas)  != -1;
            bool Auto = text.IndexOf(ModeTexts.Auto) != -1;
            bool Man  = text.IndexOf(ModeTexts.Man)  != -1;
            bool LO   = text.IndexOf(ModeTexts.LO)   != -1;
            bool Init = text.IndexOf(ModeTexts.Init) != -1;
            bool OOS  = text.IndexOf(ModeTexts.OOS)  != -1;

            // New instance of Mode.
            return new Mode(ROut, RCas, Cas, Auto, Man, LO, Init, OOS, true);
        }

        /// <summary>
        /// Creates a string representation of the passed Mode value.
        /// </summary>
        public static string ToString(Mode mode)
        {
            return ToString(mode.State, mode.IsReverseMode);
        }

        /// <summary>
        /// Seperate the Current Mode into 8 single Modes
        /// </summary>
        public static bool[] ToSingleStates(Mode mode)
        {
            return ToSingleStates(mode.State);
        }

        public static bool[] ToSingleStates(byte state)
        {
            // Each flag is one bit; for example, state 0x18 sets Auto (0x08) and Man (0x10), so
            // indexes 3 and 4 of the array are true.
            bool ROut = ( state & 0x01 ) == 0x01;
            bool RCas = ( state & 0x02 ) == 0x02;
            bool Cas  = ( state & 0x04 ) == 0x04;
            bool Auto = ( state & 0x08 ) == 0x08;
            bool Man  = ( state & 0x10 ) == 0x10;
            bool LO   = ( state & 0x20 ) == 0x20;
            bool Init = ( state & 0x40 ) == 0x40;
            bool OOS  = ( state & 0x80 ) == 0x80;

            bool[] singleMode = new bool[c_ItemsCount];

            singleMode[0] = ROut;
            singleMode[1] = RCas;
            singleMode[2] = Cas;
            singleMode[3] = Auto;
            singleMode[4] = Man;
            singleMode[5] = LO;
            singleMode[6] = Init;
            singleMode[7] = OOS;

            return singleMode;
        }
        #endregion ------------------------------------------------------------

        #region Private Static Methods ----------------------------------------
        /// <summary>
        /// Creates a string representation of the Current Mode
        /// </summary>
        private static string ToString(byte state, bool isReverseMode)
        {
            bool[] b_array = ToSingleStates(state);

            // The buffer starts with two spaces, so every non-empty result keeps that leading
            // padding.
            StringBuilder textBuffer = new StringBuilder("  ");

            // Reverse order lists OOS first and ROut last, from the highest bit down to the
            // lowest.
            if (isReverseMode)
            {
                if (b_array[7]) textBuffer.Append(ModeTexts.OOS  + _Delimiter);
                if (b_array[6]) textBuffer.Append(ModeTexts.Init + _Delimiter);
                if (b_array[5]) textBuffer.Append(ModeTexts.LO   + _Delimiter);
                if (b_array[4]) textBuffer.Append(ModeTexts.Man  + _Delimiter);
                if (b_array[3]) textBuffer.Append(ModeTexts.Auto + _Delimiter);
                if (b_array[2]) textBuffer.Append(ModeTexts.Cas  + _Delimiter);
                if (b_array[1]) textBuffer.Append(ModeTexts.RCas + _Delimiter);
                if (b_array[0]) textBuffer.Append(ModeTexts.ROut + _Delimiter);
            }
            else
            {
                if (b_array[0]) textBuffer.Append(ModeTexts.ROut + _Delimiter);
                if (b_array[1]) textBuffer.Append(ModeTexts.RCas + _Delimiter);
                if (b_array[2]) textBuffer.Append(ModeTexts.Cas  + _Delimiter);
                if (b_array[3]) textBuffer.Append(ModeTexts.Auto + _Delimiter);
                if (b_array[4]) textBuffer.Append(ModeTexts.Man  + _Delimiter);
                if (b_array[5]) textBuffer.Append(ModeTexts.LO   + _Delimiter);
                if (b_array[6]) textBuffer.Append(ModeTexts.Init + _Delimiter);
                if (b_array[7]) textBuffer.Append(ModeTexts.OOS  + _Delimiter);
            }

            // Delete the trailing delimiter from textBuffer
            string text = "";

            // With no flag set, the buffer holds only the two spaces, which is not longer than the
            // delimiter, so the result is "". Otherwise one trailing delimiter is cut; for
            // example, Auto alone gives two spaces followed by the Auto text.
            if (textBuffer.Length > _Delimiter.Length)
            {
                textBuffer.Remove(textBuffer.Length - _Delimiter.Length, _Delimiter.Length);
                text = textBuffer.ToString();
            }

            // Writes to the console on every string that is built, which is once per instance when
            // it is reached through the cached ToString.
            System.Console.WriteLine("Creating string representation {0} '{1}'", s_Counter++, text);
            return text;
        }
        #endregion ------------------------------------------------------------

        #region Construction and Finalization ---------------------------------
        /// <summary>
        /// The text is left unset here and is built on the first ToString call.
        /// </summary>
        public Mode(byte        state, 
                    bool isReverseMode)
        {
            State            = state;
            IsReverseMode    = isReverseMode;
        }


        /// <summary>
        /// Takes State from the given mode but sets its own reverse flag.
        /// </summary>
        public Mode(Mode mode,
                    bool isReverseMode)
        {
            State = mode.State;
            IsReverseMode = isReverseMode;

            _AsString = mode.ToString();
        }


        /// <summary>
        /// State starts at 0 and each flag adds its bit value, so the sum stays within 0 to 255.
        /// For example, Auto and Man give 8 + 16 = 24.
        /// </summary>
        public Mode(bool ROut, bool RCas, bool Cas,  bool Auto, bool Man, bool LO, bool Init, bool OOS, bool isReverseMode)
        {
            IsReverseMode = isReverseMode;

            if (ROut) { State++; }
            if (RCas) { State += 2; }
            if (Cas)  { State += 4; }
            if (Auto) { State += 8; }
            if (Man)  { State += 16; }
            if (LO)   { State += 32; }
            if (Init) { State += 64; }
            if (OOS)  { State += 128; }
        }


        private Mode() { }
        #endregion ------------------------------------------------------------

        #region Public Methods and Operators ----------------------------------
        /// <summary>
        /// Creates a string representation of the current Mode from the current Control Strategy
        /// </summary>
        public override string ToString()
        {
            // The cache is safe to keep because State and IsReverseMode are readonly.
            if (_AsString == null)
            {
                _AsString = ToString(State, IsReverseMode);
            }

            return _AsString;
        }


        public override bool Equals(object obj)
        {
            bool result;

            if (obj == null)
            {
                result = false;
            }
            else if (!( obj is Mode ))
            {
                result = false;
            }
            else
            {
                Mode modeBase = (Mode)obj;
                // Only State is compared; IsReverseMode is ignored.
                result = State == modeBase.State;
            }

            return result;
        }


        public override int GetHashCode()
        {
            // The hash is the byte value, which agrees with Equals because both use only State.
            return State;
        }


        public static bool operator ==(Mode modeA, Mode modeB)
        {
            // object.Equals returns true when both sides are null and false when exactly one is
            // null. Otherwise it calls the Equals override, so this operator never calls itself.
            return object.Equals(modeA, modeB);
        }


        public static bool operator !=(Mode modeA, Mode modeB)
        {
            return !object.Equals(modeA, modeB);
        }
        #endregion ------------------------------------------------------------
    }
}
