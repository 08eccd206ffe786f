/*
 * Keyed, data-equatable segment; WithKey returns a segment under a new key.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Data.Infrastructure;

public interface IDataSegment : IKeySource<DataSegmentKey>, IDataEquatable<IDataSegment>
{
	IDataSegment WithKey(DataSegmentKey key);
}
