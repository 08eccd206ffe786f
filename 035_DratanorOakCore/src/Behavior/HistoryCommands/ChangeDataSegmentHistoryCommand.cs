/*
 * Carries a data segment and the key of the modifier it applies to. The segment must be non-null;
 * the key is not checked.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeDataSegmentHistoryCommand
    {
        public ChangeDataSegmentHistoryCommand(IDataSegment segment, ModifierKey modifierKey)
        {
            Segment = segment ?? throw new ArgumentNullException(nameof(segment));
            ModifierKey = modifierKey;
        }

        public ModifierKey ModifierKey { get; }

        public IDataSegment Segment { get; }
    }
}
