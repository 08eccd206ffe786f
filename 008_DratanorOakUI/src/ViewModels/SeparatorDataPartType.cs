/*
 * A divider entry in the data part type list. It is flagged as a separator so the selector ignores
 * it when chosen, and it throws if asked to create a segment.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class SeparatorDataPartType : IDataPartType
    {
        private SeparatorDataPartType()
        {
            Name = "----------------";
            IsSeparator = true;
        }

        public static readonly SeparatorDataPartType Instance = new();
        public bool IsSeparator { get; }
        public string Name { get; }

        public IDataSegment CreateSegment(DataSegmentKey key)
        {
            throw new NotSupportedException();
        }
    }
}
