using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The label of a line point sits on the outer side of the line.
/// </summary>
public sealed class LabelPlacementPointOuter : ILabelPlacement
{
    public static LabelPlacementPointOuter Instance { get; } = new();

    public string Description => "Outer";

    public bool IsDataEqual(ILabelPlacement other) => other is LabelPlacementPointOuter;

    public sealed class Serializer : CompositeSerializer<LabelPlacementPointOuter>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
