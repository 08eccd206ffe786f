using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// One point of a scatter series: the data dimension that holds its values and its key among the
/// chart's points.
/// </summary>
public sealed record ScatterPlotDataPoint(DataDimensionKey DataKey, StructureDimensionKey DataPointKey, bool IsVisible)
{
    public sealed class Serializer : CompositeSerializer<ScatterPlotDataPoint>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<DataDimensionKey>(0, nameof(DataKey));
            RegisterMember<StructureDimensionKey>(1, nameof(DataPointKey));
            RegisterMember<bool>(2, nameof(IsVisible));
        }
    }
}
