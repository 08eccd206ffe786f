/*
 * Carries the replacement auxiliary that the change process applies; the auxiliary must be
 * non-null.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeAuxiliaryHistoryCommand
    {
        public ChangeAuxiliaryHistoryCommand(IModifierAuxiliary newAuxiliary)
        {
            NewAuxiliary = newAuxiliary ?? throw new ArgumentNullException(nameof(newAuxiliary));
        }

        public IModifierAuxiliary NewAuxiliary { get; }
    }
}
