/*
 * Target flags with one bit each, valued 1, 2, 4, 8 and 16; All is their union, 31.
 */
using System;

namespace Dratanor.Oak.UI.Gizmos
{
    [Flags]
    public enum InteractionTargets
    {
        None = 0,
        AtSegment = 1 << 0,
        AtZero = 1 << 1,
        AtStackTop = 1 << 2,
        AtStackBottom = 1 << 3,
        AtStackNet = 1 << 4,
        All = AtSegment | AtZero | AtStackTop | AtStackBottom | AtStackNet
    }
}
