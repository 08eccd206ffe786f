/*
 * Event data for an undo or redo move between steps; either step is null when the position lies
 * before the first step.
 */
using System;

namespace Dratanor.History.EventArguments;

public sealed class HistoryJumpEventArgs : EventArgs
{
    public HistoryJumpEventArgs(HistoryStep? oldStep, HistoryStep? newStep, JumpOperation operation)
    {
        OldStep = oldStep;
        NewStep = newStep;
        Operation = operation;
    }

    public HistoryStep? NewStep { get; }

    public HistoryStep? OldStep { get; }

    public JumpOperation Operation { get; }
}
