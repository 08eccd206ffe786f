/*
 * Flags for what to keep: OldSelection 1, OldAdorner 2, and All 3, which combines both.
 */
namespace Dratanor.Oak.Core
{
    using System;

    [Flags]
    public enum SelectionKeepMode
    {
        None = 0,
        OldSelection = 1,
        OldAdorner = 2,
        All = 3,
    }
}
