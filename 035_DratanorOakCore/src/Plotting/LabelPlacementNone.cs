/*
 * A placement that carries no data. IsDataEqual tests only the type, so the shared instance and
 * any instance read from storage compare equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// No label is shown.
/// </summary>
public sealed class LabelPlacementNone : ILabelPlacement
{
    public static LabelPlacementNone Instance { get; } = new();

    public string Description => "None";

    public bool IsDataEqual(ILabelPlacement other) => other is LabelPlacementNone;

    public sealed class Serializer : CompositeSerializer<LabelPlacementNone>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
