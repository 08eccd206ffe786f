/*
 * An outside placement that carries no data. IsDataEqual checks only the type, so every instance,
 * whether shared or read back, counts as equal, and the serializer registers no members.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The label sits outside its element, beyond its end.
/// </summary>
public sealed class LabelPlacementOutside : ILabelPlacement
{
    public static LabelPlacementOutside Instance { get; } = new();

    public string Description => "Outside";

    public bool IsDataEqual(ILabelPlacement other) => other is LabelPlacementOutside;

    public sealed class Serializer : CompositeSerializer<LabelPlacementOutside>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
