/*
 * Flag set of UI operations emitted by the state manager, where NoOp is 0 and OpenRequiredDialog
 * is 1.
 */
namespace Dratanor.Oak.Core.Positioning
{
    using System;

    [Flags]
    public enum ApplicationStateUiOperation
    {
        NoOp = 0,
        OpenRequiredDialog = 1
    }
}
