/*
 * Targets the data point of one series at one category, and serializes that target as a composite
 * of two members: the category, registered as member 0, then the series, registered as member 1.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Targets the data point of one series at one category.
/// </summary>
public sealed record AtSegment(StructureDimensionKey Category, SeriesKey Series) : ICategoryTarget, ISeriesTarget
{
    public sealed class Serializer : CompositeSerializer<AtSegment>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, nameof(Category));
            RegisterMember<SeriesKey>(1, nameof(Series));
        }
    }
}
