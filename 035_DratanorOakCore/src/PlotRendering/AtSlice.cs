using Dratanor.Oak.Core.Modification;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Targets the slice of a pie series, inside the slice or, with AtEdge, just outside its rim.
/// </summary>
public sealed record AtSlice(SeriesKey Series, bool AtEdge) : ISeriesTarget
{
    public sealed class Serializer : CompositeSerializer<AtSlice>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<SeriesKey>(0, nameof(Series));
            RegisterMember<bool>(1, nameof(AtEdge));
        }
    }
}
