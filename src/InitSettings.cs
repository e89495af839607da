/*
 * Turns an initialization string into typed settings for the block mode editor. Analyse hands the
 * string to Parser, which splits it into attributes, fills defaults and checks most values.
 * Analyse then reads each attribute through the parser's indexer, compares it with the nested
 * PredefinedValues strings or enum names, and stores the result in private fields exposed as
 * read-only properties. A failed parse or an unrecognized summary or style value leaves a message
 * in LastError and makes Analyse return false. The nested Attributes, ObsoleteAttributes and
 * PredefinedValues classes hold the attribute names and allowed values used by both Analyse and
 * Parser.
 */
using System;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// Instances of this class contain initial settings of application.
    /// </summary>
    internal sealed class InitSettings
    {
        /// <summary>
        /// Six relative widths: three of 20 followed by three of 5, so each of the first three is
        /// four times any of the last three.
        /// </summary>
        public readonly static byte[] RelativeColumnWidths = new byte[] {  20,20,20,
                                                                           5 , 5 , 5
                                                                        };

        /// <summary>
        /// Holds the string last passed to Analyse, even when that call failed.
        /// </summary>
        private string                          _InitString;
        /// <summary>
        /// True only when the Access attribute equals Online exactly; Parser has already limited it
        /// to Online or Offline.
        /// </summary>
        private bool                            _IsAccessOnline;
        private string                          _EntryPoint;
        /// <summary>
        /// Set from BlockTypeGroup: true for Expanded or Collapsed, false for Disabled, which is
        /// also the default.
        /// </summary>
        private bool                            _IsTypeCollecting;
        /// <summary>
        /// True only for BlockTypeGroup Expanded, so Collapsed gives IsTypeCollecting true and this
        /// flag false.
        /// </summary>
        private bool                            _IsTypeCollectingStartExpanded;
        private SummaryTargetShowMode           _SummaryMode;
        /// <summary>
        /// Parser fills TargetMultiSelect with True when it is absent but does not range-check it,
        /// so any value other than the exact string True yields false.
        /// </summary>
        private bool                               _IsMultiSelect;
        private bool                               _IsShowState;
        private bool                            _IsReverseMode;
        private StyleType                       _Style;
        private string                          _Skin;
        /// <summary>
        /// Null after a successful Analyse; otherwise a message describing the problem that stopped
        /// it.
        /// </summary>
        private string                          _LastError;

        public string InitString
        {
            get
            {
                return _InitString;
            }
        }

        public bool IsAccessOnline
        {
            get
            {
                return _IsAccessOnline;
            }
        }

        public string EntryPoint
        {
            get
            {
                return _EntryPoint;
            }
        }

        public bool IsTypeCollecting
        {
            get
            {
                return _IsTypeCollecting;
            }
        }

        public bool IsTypeCollectingStartExpanded
        {
            get
            {
                return _IsTypeCollectingStartExpanded;
            }
        }

        public SummaryTargetShowMode SummaryMode
        {
            get
            {
                return _SummaryMode;
            }
        }

        public bool IsMultiSelect
        {
            get
            {
                return _IsMultiSelect;
            }
        }

        public bool IsShowState
        {
            get
            {
                return _IsShowState;
            }
        }

        public bool IsReverseMode
        {
            get
            {
                return _IsReverseMode;
            }
        }

        public StyleType Style
        {
            get
            {
                return _Style;
            }
        }

        public string Skin
        {
            get
            {
                return _Skin;
            }
        }


        public string LastError
        {
            get
            {
                return _LastError;
            }
        }


        /// <summary>
        /// Parses initString and fills the settings fields, returning true when LastError is still
        /// null. Fields are assigned one by one, so a call that fails on EnableSummaryTarget or
        /// Style keeps the values it already assigned to attributes read before that point, while
        /// later fields keep their earlier values.
        /// </summary>
        public bool Analyse(string initString)
        {
            _InitString = initString;
            // Cleared first so that a message from an earlier call cannot make this call look
            // failed.
            _LastError = null;
            Parser p = new Parser(initString);
            if(p.IsSuccessful)
            {
                // Is access online or offline?
                string temp = p[Attributes.Access];
                // Attribute names are matched case-insensitively by the parser's dictionary, but
                // values must match exactly, so online does not count as Online.
                _IsAccessOnline = temp == PredefinedValues.Access.Online;

                // Get entry point
                _EntryPoint = p[Attributes.EntryPoint];

                // Type collecting
                temp = p[Attributes.BlockTypeGroup];
                // Example: BlockTypeGroup=Collapsed gives IsTypeCollecting true and
                // IsTypeCollectingStartExpanded false; Expanded gives both true.
                _IsTypeCollecting = (temp != PredefinedValues.BlockTypeGroup.Disabled);
                _IsTypeCollectingStartExpanded = (temp == PredefinedValues.BlockTypeGroup.Expanded);

                // Target multiselect
                _IsMultiSelect = p[Attributes.TargetMultiSelect] == PredefinedValues.TargetMultiSelect.True;

                temp = p[Attributes.EnableSummaryTarget];
                // Enum names are compared as strings, so the value must spell None, Group, Type or
                // All exactly. Parser already rejects other values, so the else branch acts as a
                // second check.
                if (temp == SummaryTargetShowMode.None.ToString())
                    _SummaryMode = SummaryTargetShowMode.None;
                else if (temp == SummaryTargetShowMode.Group.ToString())
                    _SummaryMode = SummaryTargetShowMode.Group;
                else if (temp == SummaryTargetShowMode.Type.ToString())
                    _SummaryMode = SummaryTargetShowMode.Type;
                else if (temp == SummaryTargetShowMode.All.ToString())
                    _SummaryMode = SummaryTargetShowMode.All;
                else
                {
                    _LastError = String.Format("Not know value '{0}' for attribute {1}", temp, Attributes.EnableSummaryTarget);
                    return false;
                }

                // Show state
                _IsShowState = p[Attributes.ShowState] == PredefinedValues.ShowState.True;

                // Reverse mode
                _IsReverseMode = p[Attributes.ReverseMode] == PredefinedValues.ReverseMode.True;

                // Style
                string style = p[Attributes.Style];
                // Parser does not range-check Style; it only fills Style3D as the default. An
                // unknown or wrongly cased style name is therefore caught here, and it stops
                // Analyse before Skin is read.
                if (style == StyleType.Flat.ToString())
                    _Style = StyleType.Flat;
                else if (style == StyleType.Office2003.ToString())
                    _Style = StyleType.Office2003;
                else if (style == StyleType.Skin.ToString())
                    _Style = StyleType.Skin;
                else if (style == StyleType.Style3D.ToString())
                    _Style = StyleType.Style3D;
                else if (style == StyleType.UltraFlat.ToString())
                    _Style = StyleType.UltraFlat;
                else
                {
                    _LastError = String.Format("Not know value '{0}' for attribute {1}", style, Attributes.Style);
                    return false;
                }

                // Skin
                _Skin = p[Attributes.Skin];
            }
            else
            {
                // A parse failure leaves all earlier field values untouched and reports the whole
                // string together with the parser's message.
                _LastError = String.Format("Error during parsing initialization string:\r\n\"{0}\"\r\n\r\n{1}", initString, p.ParsingError);
            }
            // True exactly when no branch above stored an error.
            return _LastError==null;
        }
        #region SUBCLASES


        #region INITIATION ATTRIBUTES
        /// <summary>
        /// Attribute names as they appear before '=' in the init string; Parser matches them
        /// case-insensitively.
        /// </summary>
        public sealed class Attributes
        {
            public static readonly string Access = "Access";
            public static readonly string EntryPoint = "EntryPoint";
            public static readonly string BlockTypeGroup = "BlockTypeGroup";
            public static readonly string EnableSummaryTarget = "EnableSummaryTarget";
            public static readonly string ShowState = "ShowState";
            public static readonly string TargetMultiSelect = "TargetMultiSelect";
            public static readonly string MemberNameOverride = "MemberNameOverride";
            public static readonly string ReverseMode = "ReverseMode";
            public static readonly string Style = "Style";
            public static readonly string Skin = "Skin";
        }
        #endregion
        #region INITIATION OBSOLETE ATTRIBUTES
        /// <summary>
        /// Names that Parser rejects outright, each paired with a help text that becomes the
        /// parsing error.
        /// </summary>
        public sealed class ObsoleteAttributes
        {
            // HIDESTATE ATTRIBUTE
            public static readonly string HideState = "HideState";
            public static readonly string HideStateHelp = "Option \"HideState\" is obsolete use option \"ShowState\" instead. Default value of option \"ShowState\" is \"True\".";

            public static readonly string TypeCollecting = "TypeCollecting";
            public static readonly string TypeCollectingHelp = "Options \"TypeCollecting\" and \"TypeCollectingStart\" are obsolete. Use option \"BlockTypeGroup\" instead. Default value of option \"BlockTypeGroup\" is \"Disabled\".";

            public static readonly string TypeCollectingStart = "TypeCollectingStart";
            /// <summary>
            /// Shares the TypeCollecting text, so either obsolete name yields the same message.
            /// </summary>
            public static readonly string TypeCollectingStartHelp = TypeCollectingHelp;
        }
        #endregion
        #region INITIATION ATTRIBUTE VALUES
        /// <summary>
        /// Allowed values and defaults per attribute. Each nested class has a private constructor
        /// and only static members, so it cannot be instantiated from outside.
        /// </summary>
        public sealed class PredefinedValues
        {

            #region ACCESS
            public sealed class Access
            {
                private Access() { }

                public static readonly string Offline = "Offline";
                public static readonly string Online = "Online";
            }
            #endregion


            #region ENTRYPOINT
            public sealed class EntryPoint
            {
                private EntryPoint() { }

                /// <summary>
                /// Used by Parser when the init string has no EntryPoint attribute.
                /// </summary>
                public static readonly string Default = "DTMOBJECTS.0.__SDK__BLOCKMODEMENU";
            }
            #endregion


            #region TYPECOLLECTING
            public sealed class BlockTypeGroup
            {
                private BlockTypeGroup() { }

                public static readonly string Expanded  = "Expanded";
                public static readonly string Collapsed = "Collapsed";
                public static readonly string Disabled  = "Disabled";
                /// <summary>
                /// Grouping is off unless the init string asks for it.
                /// </summary>
                public static readonly string Default = Disabled;
            }
            #endregion


            #region TARGETMULTISELECT
            public sealed class TargetMultiSelect
            {
                private TargetMultiSelect() { }

                public static readonly string True  = "True";
                public static readonly string False = "False";
                /// <summary>
                /// Multi-select defaults to on when the attribute is omitted.
                /// </summary>
                public static readonly string Default = True;
            }
            #endregion


            #region SHOWSTATE
            public sealed class ShowState
            {
                private ShowState() { }

                public static readonly string True = "True";
                public static readonly string False = "False";
                public static readonly string Default = True;
            }
            #endregion


            #region REVERSEMODE
            public sealed class ReverseMode
            {
                private ReverseMode() { }

                public static readonly string True = "True";
                public static readonly string False = "False";
                public static readonly string Default = False;
            }
            #endregion


            #region STYLE
            public sealed class Style
            {
                private Style() { }

                public static readonly string Default;

                /// <summary>
                /// The static constructor derives the default from the enum name, giving "Style3D",
                /// so it matches the StyleType member that Analyse compares by ToString.
                /// </summary>
                static Style()
                {
                    Default = StyleType.Style3D.ToString();
                }
            }
            #endregion

            #region SKIN
            public sealed class Skin
            {
                private Skin() { }

                /// <summary>
                /// Used when the init string has no Skin attribute; Analyse stores the skin value
                /// without checking it.
                /// </summary>
                public static readonly string Default = "Caramel";
            }
            #endregion
        }
        #endregion
        #region ENUMERATORS
        /// <summary>
        /// Member names double as the accepted EnableSummaryTarget values; Parser fills None when
        /// the attribute is absent.
        /// </summary>
        public enum SummaryTargetShowMode
        {
            None = 0,
            Group = 1,
            Type = 2,
            All = 3
        }

        /// <summary>
        /// Member names double as the accepted Style values, compared through ToString in Analyse.
        /// </summary>
        public enum StyleType
        {
            Flat = 0,
            Office2003 = 1,
            Skin = 2,
            Style3D = 3,
            UltraFlat = 4
        }
        #endregion
        #endregion
    }
}
