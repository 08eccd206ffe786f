/*
 * Gauge color modes as distinct single-bit flags, combinable with bitwise OR.
 */
using System;

namespace Dratanor.Dynamic.Settings
{
    [Flags]
    public enum GaugeColorMode
    {
        /// <summary>
        /// No member is zero, so a default value matches no named flag.
        /// </summary>
        Automatic       = 0b00001,
        Manual          = 0b00010,
        Inherit         = 0b00100,
        LinkToPrimary   = 0b01000,
        LinkToSecondary = 0b10000,
    }
}
