using Dratanor.Oak.Core.Modification;
using Dratanor.Serialization.Composites;

using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// Defines a data point key.
/// </summary>
/// <param name="CategoryKey">
/// The category (structure dimension) key.
/// </param>
/// <param name="SeriesKey">
/// The series key if any.
/// </param>
public sealed record DataPointKey(StructureDimensionKey CategoryKey, SeriesKey? SeriesKey)
{
	/// <summary>
	/// Index 0 is the category key and index 1 the series key; keep them fixed so stored keys still
	/// load.
	/// </summary>
	[Serializer<DataPointKey, Serializer>]
	public sealed class Serializer : CompositeSerializer<DataPointKey>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<StructureDimensionKey>(0, nameof(CategoryKey));
			// A null series key is stored as is and marks a point with no series.
			RegisterMember<SeriesKey?>(1, nameof(SeriesKey));
		}
	}
}
