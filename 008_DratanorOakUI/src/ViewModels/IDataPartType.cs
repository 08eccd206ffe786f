/*
 * Describes a named data part type, possibly a separator, that creates a data segment for a given
 * key.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IDataPartType
    {
        bool IsSeparator { get; }
        string Name { get; }

        IDataSegment CreateSegment(DataSegmentKey key);
    }
}
