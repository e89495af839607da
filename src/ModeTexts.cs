/*
 * Supplies display names for the eight mode bit positions; PopupCheckEdits uses ToText to label
 * each check box by its position.
 */
namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// 各モードビットの表示名を提供する。
    /// </summary>
    sealed internal class ModeTexts
    {
        public static readonly string ROut = "ROut";
        public static readonly string RCas = "RCas";
        public static readonly string Cas = "Cas";
        public static readonly string Auto = "Auto";
        public static readonly string Man = "Man";
        public static readonly string LO = "LO";
        public static readonly string Init = "Init";
        public static readonly string OOS = "OOS";

        /// <summary>
        /// The constructor is private, so the class is used only through its static members.
        /// </summary>
        ModeTexts()
        { }

        /// <summary>
        /// ビットフィールドのポジションから表示名を返す。
        /// </summary>
        /// <param name="bit">ビットフィールドのポジション。</param>
        /// <returns>表示名。未定義のポジションはその数値の文字列。</returns>
        public static string ToText(byte bit)
        {
            string text;
            switch (bit)
            {
                case 0: text = ROut; break;
                case 1: text = RCas; break;
                case 2: text = Cas; break;
                case 3: text = Auto; break;
                case 4: text = Man; break;
                case 5: text = LO; break;
                case 6: text = Init; break;
                case 7: text = OOS; break;
                // Positions above 7 come back as their decimal number, for example 9 gives "9", so
                // the method never returns null.
                default: text = bit.ToString(); break;
            }
            return text;
        }
    }
}
