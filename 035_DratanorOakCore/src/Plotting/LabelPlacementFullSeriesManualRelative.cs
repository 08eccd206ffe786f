using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The label of a whole series, placed by the user at the near or far end of the series.
/// </summary>
public sealed record LabelPlacementFullSeriesManualRelative(LabelSeriesOutsideAlignment Alignment) : ILabelPlacementManual
{
    public static LabelPlacementFullSeriesManualRelative Near { get; } = new(LabelSeriesOutsideAlignment.Near);

    public static LabelPlacementFullSeriesManualRelative Far { get; } = new(LabelSeriesOutsideAlignment.Far);

    public string Description => "Manual";

    public bool IsDataEqual(ILabelPlacement other) => Equals(other as LabelPlacementFullSeriesManualRelative);

    public sealed class Serializer : CompositeSerializer<LabelPlacementFullSeriesManualRelative>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<LabelSeriesOutsideAlignment>(0, nameof(Alignment));
        }
    }
}
