/*
 * Defines the eight FF block modes as single-bit byte flags, with BitPositions giving each flag's
 * bit index; for example, Man is 0x10, which is 1 << 4.
 */
using System;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    // FF block modes as flags.
    [Flags]
    enum Modes : byte
    {
        ROut = 0x01,
        RCas = 0x02,
        Cas = 0x04,
        Auto = 0x08,
        Man = 0x10,
        LO = 0x20,
        Init = 0x40,
        OOS = 0x80,
        All = 0xFF
    }

    enum BitPositions : byte
    {
        ROut = 0x00,
        RCas = 0x01,
        Cas = 0x02,
        Auto = 0x03,
        Man = 0x04,
        LO = 0x05,
        Init = 0x06,
        OOS = 0x07
    }
}
