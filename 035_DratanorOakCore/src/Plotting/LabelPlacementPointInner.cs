using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The label of a line point sits on the inner side of the line.
/// </summary>
public sealed class LabelPlacementPointInner : ILabelPlacement
{
    public static LabelPlacementPointInner Instance { get; } = new();

    public string Description => "Inner";

    public bool IsDataEqual(ILabelPlacement other) => other is LabelPlacementPointInner;

    public sealed class Serializer : CompositeSerializer<LabelPlacementPointInner>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
