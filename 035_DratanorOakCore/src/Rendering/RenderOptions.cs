/*
 * Bit flags for rendering that combine with bitwise or; KeepSize is 1 and DebugWatermark is 2.
 */
using System;

namespace Dratanor.Oak.Core.Rendering;

[Flags]
public enum RenderOptions
{
    None                = 0,
    KeepSize            = 1 << 0,
    DebugWatermark      = 1 << 1,
    DebugTextContainer  = 1 << 2,
    DebugTextBlock      = 1 << 3,
    DebugTextLine       = 1 << 4,
    DebugTextSegment    = 1 << 5,
    /// <summary>
    /// Combines all four text debug flags: 4 + 8 + 16 + 32 gives 60.
    /// </summary>
    DebugText           = DebugTextContainer | DebugTextBlock | DebugTextLine | DebugTextSegment
}
