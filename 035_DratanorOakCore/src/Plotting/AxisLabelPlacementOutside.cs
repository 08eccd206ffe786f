using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Value axis labels outside the axis, at every tick or only at its ends.
/// </summary>
public sealed record AxisLabelPlacementOutside(bool OnlyEndpoints) : ILabelPlacement
{
    public static AxisLabelPlacementOutside All { get; } = new(false);

    public static AxisLabelPlacementOutside Endpoints { get; } = new(true);

    public string Description => "Outside";

    public bool IsDataEqual(ILabelPlacement other) => Equals(other as AxisLabelPlacementOutside);

    public sealed class Serializer : CompositeSerializer<AxisLabelPlacementOutside>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0, nameof(OnlyEndpoints));
        }
    }
}
