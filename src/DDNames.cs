using System;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// This structure containes names of construct variable alias names used on C# level. 
    /// </summary>
    internal struct DDNames
    {
        private static readonly string _SuffixTarget = "MODE_BLK.TARGET";
        private static readonly string _SuffixPermitted = "MODE_BLK.PERMITTED";
        private static readonly string _SuffixActual = "MODE_BLK.ACTUAL";
        private static readonly string _SuffixNormal = "MODE_BLK.NORMAL";
        private static readonly string _SuffixIsInstantiate = "_DDC_ISINSTANTIATE";

        /// <summary>
        /// Properly formed whole DD alias of object (block)
        /// </summary>
        public readonly string Tag;            // equal to alias
        /// <summary>
        /// Alias of "Target" parameter of this block
        /// </summary>
        public readonly string Target;
        /// <summary>
        /// Alias of "Actual" parameter of this block
        /// </summary>
        public readonly string Actual;
        /// <summary>
        /// Alias of "Normal" parameter of this block
        /// </summary>
        public readonly string Normal;
        /// <summary>
        /// Alias of "Permitted" parameter of this block
        /// </summary>
        public readonly string Permitted;
        /// <summary>
        /// Alias of variable which says if whether current instance of block is
        /// instantiated or not.
        /// </summary>
        public readonly string IsInstantiable;
        /// <summary>
        /// Defines number of individual block instance
        /// </summary>
        public readonly string InstanceNumber;  // 1..?
        /// <summary>
        /// DD alias prefix identifiing group of variables which belong to same block
        /// </summary>
        public readonly string Block;        // Prefix identifiing DD section

        /// <summary>
        /// Extracts Alias prefix from specified variable alias
        /// </summary>
        /// <param name="varName"></param>
        /// <returns></returns>
        public static string ExtractAliasPrefix(string varName)
        {
            // The alias must contain a dot; IndexOf returns -1 otherwise and Substring(0, -1)
            // throws ArgumentOutOfRangeException. For "DTMOBJECTS.0.X" the result is "DTMOBJECTS".
            int firstDelim = varName.IndexOf('.', 0);
            return varName.Substring(0, firstDelim);
        }

        /// <summary>
        /// The constructor used to decode Varnam name
        ///  DTMOBJECTS.0.__FFM31001_37_100.MODE_BLK.TARGET
        /// 0     |1 |2                  |3   |4
        /// </summary>
        /// <param name="alias"></param>
        public DDNames(string alias)
        {
            // The block prefix runs up to and including the second dot, so for
            // "DTMOBJECTS.0.__FFM31001_37_100.MODE_BLK.TARGET" firstDelim is 10, secondDelim is 12
            // and Block is "DTMOBJECTS.0.".
            int firstDelim = alias.IndexOf(".", 0);                      // First delimeter is separating root name from variable name.
            // If there is no second dot, secondDelim is -1, Block becomes an empty string and the
            // instance Substring below throws.
            int secondDelim = alias.IndexOf('.', firstDelim + 1);        // Find second delimeter
            string block = alias.Substring(0, secondDelim + 1);          // block name is atree block prefix identifiing block and all its parameters.

            Block = block;
            Tag = alias;
            // The suffixes are appended straight to the prefix with its trailing dot, so Target
            // here becomes "DTMOBJECTS.0.MODE_BLK.TARGET" whatever followed the second dot.
            Target = block + _SuffixTarget;
            Permitted = block + _SuffixPermitted;
            Actual = block + _SuffixActual;
            Normal = block + _SuffixNormal;
            IsInstantiable = block + _SuffixIsInstantiate;
            // The text between the first two dots must parse as an int, or int.Parse throws
            // FormatException.
            string strInstanceIndex = alias.Substring(firstDelim + 1, secondDelim - firstDelim - 1);
            int instanceIndex = int.Parse(strInstanceIndex);
            // The segment is zero-based and InstanceNumber is one-based: "0" gives "1".
            InstanceNumber = (instanceIndex + 1).ToString();
        }
    }
}
