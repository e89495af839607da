/*
 * Checks the rules that the editor's start and its rows rest on, each one on its own. InitSettings
 * parses a semicolon-separated name=value init string into settings, or refuses it and puts the
 * reason in LastError. Mode turns a byte of mode bits into ordered text and back. DDNames derives
 * a block's device names from one of its names, and HandlesFactory hands out consecutive handles
 * from a counter shared between calls.
 */
using System;
using Xunit;

namespace ZenbeFen.SDKModule.FFBlockModeEditor.Tests
{
    /// <summary>The rules the start and the rows rest on: init string, modes, DD names, handles.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Each string is refused for a single reason: Access must be present, and its value is
        /// case-sensitive ("online" fails), a second "access" counts as a duplicate whatever its
        /// case, a trailing semicolon leaves an empty fragment, and HideState, TypeCollecting and
        /// unknown Style values are refused by name.
        /// </summary>
        [Theory]
        [InlineData("EntryPoint=X", "Mandatory attribute \"Access\" is missing")]
        [InlineData("Access=online", "Mandatory attribute \"Access\" contains not allowed value \"online\"")]
        [InlineData("Access=Online;HideState=True", "Option \"HideState\" is obsolete")]
        [InlineData("Access=Online;TypeCollecting=True", "Options \"TypeCollecting\" and \"TypeCollectingStart\" are obsolete")]
        [InlineData("Access=Online;access=Offline", "Multiple declaration of attribute \"access\"")]
        [InlineData("Access=Online;", "Cannot find name/value pair in fragment \"\"")]
        [InlineData("Access=Online;BlockTypeGroup=Open", "Optional attribute \"BlockTypeGroup\" contains not allowed value \"Open\"")]
        [InlineData("Access=Online;EnableSummaryTarget=none", "Optional attribute \"EnableSummaryTarget\" contains not allowed value \"none\"")]
        [InlineData("Access=Online;ShowState=Yes", "Optional attribute \"ShowState\" contains not allowed value \"Yes\"")]
        [InlineData("Access=Online;ReverseMode=1", "Optional attribute \"ReverseMode\" contains not allowed value \"1\"")]
        [InlineData("Access=Online;Style=Metro", "Not know value 'Metro' for attribute Style")]
        public void BadInitStringsAreRefusedWithTheirReason(string initString, string reason)
        {
            InitSettings settings = new InitSettings();
            // Analyse reports a refusal by returning false, and the reason is checked only as a
            // substring of LastError, so the message may hold more text.
            Assert.False(settings.Analyse(initString));
            Assert.Contains(reason, settings.LastError);
        }

        [Fact]
        public void InitStringDefaultsAndValues()
        {
            // Access=Offline on its own leaves the other options at the defaults asserted below,
            // and LastError stays null on success.
            InitSettings settings = new InitSettings();
            Assert.True(settings.Analyse("Access=Offline"));
            Assert.Null(settings.LastError);
            Assert.False(settings.IsAccessOnline);
            Assert.Equal("DTMOBJECTS.0.__SDK__BLOCKMODEMENU", settings.EntryPoint);
            Assert.False(settings.IsTypeCollecting);
            Assert.Equal(InitSettings.SummaryTargetShowMode.None, settings.SummaryMode);
            Assert.True(settings.IsShowState);
            Assert.True(settings.IsMultiSelect);
            Assert.False(settings.IsReverseMode);
            Assert.Equal(InitSettings.StyleType.Style3D, settings.Style);
            Assert.Equal("Caramel", settings.Skin);

            // The same instance is analysed again; BlockTypeGroup=Collapsed turns type collecting
            // on, with the type rows starting closed, and only the options named in this string
            // are asserted.
            Assert.True(settings.Analyse("Access=Online;BlockTypeGroup=Collapsed;EnableSummaryTarget=Type;TargetMultiSelect=False;ShowState=False;Style=UltraFlat"));
            Assert.True(settings.IsAccessOnline);
            Assert.True(settings.IsTypeCollecting);
            Assert.False(settings.IsTypeCollectingStartExpanded);
            Assert.Equal(InitSettings.SummaryTargetShowMode.Type, settings.SummaryMode);
            Assert.False(settings.IsMultiSelect);
            Assert.False(settings.IsShowState);
            Assert.Equal(InitSettings.StyleType.UltraFlat, settings.Style);
        }

        [Fact]
        public void ModeTextsFollowTheOrderAndParseBack()
        {
            // 0x80|0x10|0x02 is 0x92; without reverse order the text starts with two spaces and
            // lists the lowest bit first, RCas (0x02), Man (0x10), OOS (0x80), joined by " | ".
            Mode mode = new Mode(0x80 | 0x10 | 0x02, false);
            Assert.Equal("  RCas | Man | OOS", mode.ToString());
            // Reverse order lists the same byte with OOS first, while Mode.Empty gives an empty
            // string rather than the two leading spaces.
            Assert.Equal("  OOS | Man | RCas", new Mode(mode.State, true).ToString());
            Assert.Equal("", Mode.Empty.ToString());
            // A copy keeps the text of its source, whatever its own order.
            Assert.Equal("  RCas | Man | OOS", new Mode(mode, true).ToString());
            // Equality does not depend on the order flag: two modes with the same state byte are
            // equal.
            Assert.Equal(new Mode(mode.State, true), mode);

            // From_String accepts the leading spaces and either order: "OOS | Man | RCas" parses
            // back to 0x92, "RCas" alone to 0x02, and "Cas | RCas" to 0x06, so Cas is 0x04.
            Assert.Equal(0x92, Mode.From_String("  OOS | Man | RCas").State);
            Assert.Equal(0x02, Mode.From_String("RCas").State);
            Assert.Equal(0x06, Mode.From_String("Cas | RCas").State);
        }

        [Fact]
        public void DDNamesOfABlockAlias()
        {
            // From "AI.1.TAG_DESC" the block prefix is "AI.1.", and each other name appends to it;
            // the instance number is the index plus one, so index 1 gives "2".
            DDNames names = new DDNames("AI.1.TAG_DESC");
            Assert.Equal("AI.1.", names.Block);
            Assert.Equal("AI.1.TAG_DESC", names.Tag);
            Assert.Equal("AI.1.MODE_BLK.TARGET", names.Target);
            Assert.Equal("AI.1.MODE_BLK.ACTUAL", names.Actual);
            Assert.Equal("AI.1.MODE_BLK.NORMAL", names.Normal);
            Assert.Equal("AI.1.MODE_BLK.PERMITTED", names.Permitted);
            Assert.Equal("AI.1._DDC_ISINSTANTIATE", names.IsInstantiable);
            Assert.Equal("2", names.InstanceNumber);
            Assert.Equal("AI", DDNames.ExtractAliasPrefix("AI.1.TAG_DESC"));
            // An index that is not a number makes the constructor throw FormatException.
            Assert.Throws<FormatException>(() => new DDNames("AI.x.TAG_DESC"));
        }

        [Fact]
        public void HandlesAreHandedOutOnceEach()
        {
            // The counter is shared, so the assertions work from whatever value comes first:
            // Next(3) reserves three handles, the next single call returns first + 3 and the one
            // after that first + 4, and a count of zero throws.
            int first = HandlesFactory.Next(3);
            Assert.Equal(first + 3, HandlesFactory.Next());
            Assert.Equal(first + 4, HandlesFactory.Next());
            Assert.Throws<ArgumentOutOfRangeException>(() => HandlesFactory.Next(0));
        }
    }
}
