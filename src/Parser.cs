/*
 * Splits an initialization string on ';' into fragments and each fragment on '=' into a name and a
 * value, storing them in a dictionary with case-insensitive keys. The constructor then rejects
 * obsolete attribute names, fills defaults for omitted optional attributes, and range-checks
 * Access, BlockTypeGroup, EnableSummaryTarget, ShowState and ReverseMode. This order matters:
 * obsolete names are checked against only what the caller wrote, and defaults exist before the
 * range checks read them. The outcome is exposed through IsSuccessful, ParsingError and a
 * name-based indexer that InitSettings.Analyse reads. TargetMultiSelect, Style, Skin and
 * EntryPoint receive defaults but no range check here.
 */
using System;
using System.Collections.Specialized;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// Constructed once per init string; all work happens in the constructor, after which the
    /// object only answers lookups.
    /// </summary>
    internal sealed class Parser
    {
        /// <summary>
        /// Null on success; otherwise the message for the check that stopped parsing.
        /// </summary>
        public readonly string  ParsingError;
        public readonly bool    IsSuccessful;
        /// <summary>
        /// StringDictionary keys are case-insensitive, so ACCESS=Online and Access=Online name the
        /// same attribute and count as a duplicate if both appear.
        /// </summary>
        private readonly StringDictionary _Settings;
        static readonly char[] _DelimiterItems=new char[] { ';' };
        static readonly char[] _DelimiterNameValue = new char[] { '=' };
        /// <summary>
        /// Returns the stored value for name, or null when it is absent. After a successful parse
        /// every defaulted attribute and Access are present, so only names with no default can come
        /// back null.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string retval;
                if(this._Settings.ContainsKey(name))
                {
                    retval = this._Settings[name];
                }
                else
                {
                    retval = null;
                }
                return retval;
            }
        }

        public Parser(string initString)
        {            
            _Settings = new StringDictionary();
            // Starts out true; each stage below sets it false and returns on the first problem.
            this.IsSuccessful = true;

            #region PARSE DATA FROM STRING
            // parse data from string
            _Settings = new StringDictionary();
            // A null string skips splitting and leaves the dictionary empty, so parsing later
            // fails on the missing Access attribute.
            if(initString != null)
            {
                // Example: "Access=Online;Style=Flat" splits into two fragments. A trailing ';' or
                // an empty string yields an empty fragment, which fails the pair check below.
                string[] itemPairs = initString.Split(_DelimiterItems);                
                for (int i = 0; i < itemPairs.Length; i++)
                {
                    string[] itemPair = itemPairs[i].Split(_DelimiterNameValue);
                    // Exactly one '=' is required, so a value containing '=' (three parts) or a
                    // fragment without '=' (one part) is rejected. Spaces around names or values
                    // are kept, so " Access" does not match Access.
                    if (itemPair.Length != 2)
                    {
                        this.ParsingError = string.Format("Cannot find name/value pair in fragment \"{0}\"", itemPairs[i]);
                        this.IsSuccessful = false;
                        break;
                    }
                    string itemName = itemPair[0];
                    string itemValue = itemPair[1];
                    // StringDictionary.Add would throw on an existing key, so a repeated name is
                    // reported as an error before that happens.
                    if (_Settings.ContainsKey(itemName))
                    {
                        this.ParsingError = string.Format("Multiple declaration of attribute \"{0}\"", itemName);
                        this.IsSuccessful = false;
                        break;
                    }
                    _Settings.Add(itemName, itemValue);                    
                }
            }
            if (!this.IsSuccessful)
                return;
            #endregion
            #region ERROR CHECK -- OBSOLETE ATTRIBUTES
            // Runs before defaults are filled, so it sees only the attributes the caller wrote.
            this.ParsingError = EnsureAbsenceOfObsoleteAttributes();
            this.IsSuccessful = (this.ParsingError == null);
            if (!this.IsSuccessful)
                return;
            #endregion

            #region FILL DEFAULT VALUES
            // Defaults must be in place before the checks below, which read optional attributes
            // unconditionally; a missing optional attribute would otherwise read as null and fail
            // its range check.
            FillDefaultValues();
            #endregion
            #region ERROR CHECK -- MANDATORY VALUES : Access
            // "Access" attribute - exist ?
            string accessName = InitSettings.Attributes.Access;
            // Access has no default, so it must come from the init string.
            this.IsSuccessful = _Settings.ContainsKey(accessName);
            if (!this.IsSuccessful)
            {
                this.ParsingError = string.Format("Mandatory attribute \"{0}\" is missing", accessName);
                return;
            }
            // "Access" attribute - has value from allowed range ?
            string accessValue = _Settings[accessName];
            // Values are compared case-sensitively: Access=online fails here even though the name
            // matched.
            this.IsSuccessful = accessValue == InitSettings.PredefinedValues.Access.Online ||
                               accessValue == InitSettings.PredefinedValues.Access.Offline;
            if (!this.IsSuccessful)
            {
                this.ParsingError = string.Format("Mandatory attribute \"{0}\" contains not allowed value \"{1}\"! Allowed only one of following: \"{2}\" or \"{3}\".",
                    accessName,
                    accessValue,
                    InitSettings.PredefinedValues.Access.Online,
                    InitSettings.PredefinedValues.Access.Offline);
                return;
            }
            #endregion            
            #region ERROR CHECK -- OPTIONAL VALUES : TypeCollecting, TypeCollectingStart, EnableSummaryTarget, ShowState, ReverseMode
            // "TypeCollecting" attribute - has value from allowed range ?
            string typeCollectingName = InitSettings.Attributes.BlockTypeGroup;
            // Cannot be null here, because FillDefaultValues supplied Disabled when the attribute
            // was absent.
            string typeCollectingValue = _Settings[typeCollectingName];
            this.IsSuccessful = typeCollectingValue == InitSettings.PredefinedValues.BlockTypeGroup.Expanded ||
                               typeCollectingValue == InitSettings.PredefinedValues.BlockTypeGroup.Collapsed ||
                               typeCollectingValue == InitSettings.PredefinedValues.BlockTypeGroup.Disabled;
            if (!this.IsSuccessful)
            {
                this.ParsingError = string.Format("Optional attribute \"{0}\" contains not allowed value \"{1}\"! Allowed only one of following: \"{2}\", \"{3}\"  or \"{4}\".",
                    typeCollectingName,
                    typeCollectingValue,
                    InitSettings.PredefinedValues.BlockTypeGroup.Expanded,
                    InitSettings.PredefinedValues.BlockTypeGroup.Collapsed,
                    InitSettings.PredefinedValues.BlockTypeGroup.Disabled);
                return;
            }
            
      
            // "EnableSummaryTarget" attribute - has value from allowed range ?
            string summaryTargetName = InitSettings.Attributes.EnableSummaryTarget;
            string summaryTargetValue = _Settings[summaryTargetName];
            // Accepted values are the SummaryTargetShowMode member names, the same strings Analyse
            // turns back into the enum.
            this.IsSuccessful = summaryTargetValue == InitSettings.SummaryTargetShowMode.None.ToString() ||
                               summaryTargetValue == InitSettings.SummaryTargetShowMode.Group.ToString() ||
                               summaryTargetValue == InitSettings.SummaryTargetShowMode.Type.ToString() ||
                               summaryTargetValue == InitSettings.SummaryTargetShowMode.All.ToString();
            if (!this.IsSuccessful)
            {
                this.ParsingError = string.Format("Optional attribute \"{0}\" contains not allowed value \"{1}\"! Allowed only one of following: \"{2}\", \"{3}\", \"{4}\" or \"{5}\".",
                    summaryTargetName,
                    summaryTargetValue,
                    InitSettings.SummaryTargetShowMode.None.ToString(),
                    InitSettings.SummaryTargetShowMode.Group.ToString(),
                    InitSettings.SummaryTargetShowMode.Type.ToString(),
                    InitSettings.SummaryTargetShowMode.All.ToString());
                return;
            }
            
            // "ShowState" attribute - has value from allowed range ?
            string showStateName = InitSettings.Attributes.ShowState;
            string showStateValue = _Settings[showStateName];
            this.IsSuccessful = showStateValue == InitSettings.PredefinedValues.ShowState.True ||
                               showStateValue == InitSettings.PredefinedValues.ShowState.False;
            if (!this.IsSuccessful)
            {
                this.ParsingError = string.Format("Optional attribute \"{0}\" contains not allowed value \"{1}\"! Allowed only one of following: \"{2}\" or \"{3}\".",
                    showStateName,
                    showStateValue,
                    InitSettings.PredefinedValues.ShowState.True,
                    InitSettings.PredefinedValues.ShowState.False);
                return;
            }
            
            // "ReverseMode" attribute - has value from allowed range ?
            string reversedName = InitSettings.Attributes.ReverseMode;
            string reversedValue = _Settings[reversedName];
            // This is the final check: on failure it sets the error and execution reaches the end
            // of the constructor without a return.
            this.IsSuccessful = reversedValue == InitSettings.PredefinedValues.ReverseMode.True ||
                               reversedValue == InitSettings.PredefinedValues.ReverseMode.False;
            if (!this.IsSuccessful)
            {
                this.ParsingError = string.Format("Optional attribute \"{0}\" contains not allowed value \"{1}\"! Allowed only one of following: \"{2}\" or \"{3}\".",
                    reversedName,
                    reversedValue,
                    InitSettings.PredefinedValues.ReverseMode.True,
                    InitSettings.PredefinedValues.ReverseMode.False);
            }
            #endregion
        }

        /// <summary>
        /// Checks each obsolete name in turn and returns its help text, or null when none is
        /// present. When several are present, the last one checked wins: with HideState and
        /// TypeCollecting both given, the TypeCollecting text is returned.
        /// </summary>
        private string EnsureAbsenceOfObsoleteAttributes()
        {
            string retval = null;
            string attribName = InitSettings.ObsoleteAttributes.HideState;
            if (this._Settings.ContainsKey(attribName))
            {
                retval = InitSettings.ObsoleteAttributes.HideStateHelp;
            }
            attribName = InitSettings.ObsoleteAttributes.TypeCollecting;
            if (this._Settings.ContainsKey(attribName))
            {
                retval = InitSettings.ObsoleteAttributes.TypeCollectingHelp;
            }
            attribName = InitSettings.ObsoleteAttributes.TypeCollectingStart;
            if (this._Settings.ContainsKey(attribName))
            {
                retval = InitSettings.ObsoleteAttributes.TypeCollectingStartHelp;
            }

            return retval;
        }
        
        /// <summary>
        /// Adds a default for each optional attribute the caller omitted and leaves given values
        /// untouched; Access gets no default. Example: "Access=Offline" alone ends up with
        /// BlockTypeGroup=Disabled, EnableSummaryTarget=None, ShowState=True,
        /// TargetMultiSelect=True, ReverseMode=False, Style=Style3D, Skin=Caramel and the default
        /// EntryPoint.
        /// </summary>
        private void FillDefaultValues()
        {
            // EntryPoint
            if (!_Settings.ContainsKey(InitSettings.Attributes.EntryPoint))
            {
                _Settings.Add(InitSettings.Attributes.EntryPoint, InitSettings.PredefinedValues.EntryPoint.Default);
            }
            // TypeCollecting
            if (!_Settings.ContainsKey(InitSettings.Attributes.BlockTypeGroup))
            {
                _Settings.Add(InitSettings.Attributes.BlockTypeGroup, InitSettings.PredefinedValues.BlockTypeGroup.Default);
            }
            // TargetSummary (no mode supported is default)
            if (!_Settings.ContainsKey(InitSettings.Attributes.EnableSummaryTarget))
            {
                // The default here is the enum name None rather than a PredefinedValues entry.
                _Settings.Add(InitSettings.Attributes.EnableSummaryTarget, InitSettings.SummaryTargetShowMode.None.ToString());
            }
            // ShowStatus (default is true)
            if (!_Settings.ContainsKey(InitSettings.Attributes.ShowState))
            {
                _Settings.Add(InitSettings.Attributes.ShowState, InitSettings.PredefinedValues.ShowState.Default);
            }
            // TargetMultiSelect
            if (!_Settings.ContainsKey(InitSettings.Attributes.TargetMultiSelect))
            {
                _Settings.Add(InitSettings.Attributes.TargetMultiSelect, InitSettings.PredefinedValues.TargetMultiSelect.Default);
            }
            // ReverseMode
            if (!_Settings.ContainsKey(InitSettings.Attributes.ReverseMode))
            {
                _Settings.Add(InitSettings.Attributes.ReverseMode, InitSettings.PredefinedValues.ReverseMode.Default);
            }
            // Style
            if (!_Settings.ContainsKey(InitSettings.Attributes.Style))
            {
                _Settings.Add(InitSettings.Attributes.Style, InitSettings.PredefinedValues.Style.Default);
            }
            // Skin
            if (!_Settings.ContainsKey(InitSettings.Attributes.Skin))
            {
                _Settings.Add(InitSettings.Attributes.Skin, InitSettings.PredefinedValues.Skin.Default);
            }
        }
    }
}
