using Xunit;

namespace ZenbeFen.SDKModule.FFBlockModeEditor.Tests
{
    /// <summary>The rules the Target edit rests on: auto-correction, resolved mode, conflict, actions.</summary>
    public class TargetRulesTests
    {
        [Theory]
        // ROut base: RCas on clears ROut; Auto off clears ROut and Cas; Man on clears Auto.
        [InlineData(0x09, (int)BitPositions.RCas, true, 0x0A)]
        [InlineData(0x0D, (int)BitPositions.Auto, false, 0x00)]
        [InlineData(0x09, (int)BitPositions.Man, true, 0x11)]
        // RCas base: ROut on clears RCas; Auto off clears RCas and Cas; Man on clears Auto.
        [InlineData(0x0A, (int)BitPositions.ROut, true, 0x09)]
        [InlineData(0x0E, (int)BitPositions.Auto, false, 0x00)]
        [InlineData(0x0A, (int)BitPositions.Man, true, 0x12)]
        // Cas base: Auto off clears Cas; Man on clears Auto.
        [InlineData(0x0C, (int)BitPositions.Auto, false, 0x00)]
        [InlineData(0x0C, (int)BitPositions.Man, true, 0x14)]
        // Auto base: Man on clears Auto; OOS on keeps it.
        [InlineData(0x08, (int)BitPositions.Man, true, 0x10)]
        [InlineData(0x08, (int)BitPositions.OOS, true, 0x88)]
        // Man base: Man off clears ROut, RCas and Cas; Auto on clears Man.
        [InlineData(0x17, (int)BitPositions.Man, false, 0x00)]
        [InlineData(0x10, (int)BitPositions.Auto, true, 0x08)]
        // Empty base: ROut, RCas or Cas on brings Auto along.
        [InlineData(0x00, (int)BitPositions.ROut, true, 0x09)]
        [InlineData(0x00, (int)BitPositions.Cas, true, 0x0C)]
        // LO and Init are no action.
        [InlineData(0x08, (int)BitPositions.LO, true, 0x08)]
        public void CheckingAModeCorrectsTheOthersByTheBaseState(int state, int position, bool isChecking, int expected)
        {
            RestrictedMode old = new RestrictedMode(new Mode((byte)state, true), 0x9F, true);
            RestrictedMode result = RestrictedMode.ModifyWithAutoCorrection(old, (BitPositions)position, isChecking);
            Assert.Equal(expected, result.State);
            Assert.Equal(0x9F, result.Restrictions);
            Assert.True(result.IsReverseMode);
        }

        [Theory]
        [InlineData(0x0B, (int)ResultingState.States.ROut)]
        [InlineData(0x0E, (int)ResultingState.States.RCas)]
        [InlineData(0x1C, (int)ResultingState.States.Cas)]
        [InlineData(0x18, (int)ResultingState.States.Auto)]
        [InlineData(0x90, (int)ResultingState.States.Man)]
        [InlineData(0x04, (int)ResultingState.States.Empty)]
        public void BaseStateIsTheFirstMaskThatFits(int state, int expected)
        {
            Assert.Equal((ResultingState.States)expected, ResultingState.FromMode(new Mode((byte)state, false)));
        }

        [Theory]
        [InlineData(0x88, 0x80, false)]
        [InlineData(0x08, 0x80, true)]
        [InlineData(0x0C, 0x04, false)]
        [InlineData(0x0C, 0x08, true)]
        [InlineData(0x00, 0x08, false)]
        public void ConflictIsTheResolvedTargetDifferingFromActual(int target, int actual, bool isConflict)
        {
            RestrictedMode mode = new RestrictedMode(new Mode((byte)target, false), 0xFF, false);
            Assert.Equal(isConflict, mode.IsConflict(new Mode((byte)actual, false)));
        }

        [Fact]
        public void ActionsSetOrClearTheirBitAndLOAndInitHaveNone()
        {
            Assert.Equal(Action.Actions.S7, Action.ToAction(BitPositions.OOS, true));
            Assert.Equal(Action.Actions.R0, Action.ToAction(BitPositions.ROut, false));
            Assert.Equal(Action.Actions.NoCorrection, Action.ToAction(BitPositions.LO, true));
            Assert.Equal(Action.Actions.NoCorrection, Action.ToAction(BitPositions.Init, false));
            Assert.Equal(Modes.OOS | Modes.Auto, Action.PerformAction(Modes.Auto, Action.Actions.S7));
            Assert.Equal(Modes.Auto, Action.PerformAction(Modes.Auto | Modes.Man, Action.Actions.R4));
            Assert.Equal(Modes.Auto, Action.PerformAction(Modes.Auto, Action.Actions.NoCorrection));
        }
    }
}
