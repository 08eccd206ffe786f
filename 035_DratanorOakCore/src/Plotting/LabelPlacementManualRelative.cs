using Dratanor.Data.Infrastructure;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// A label the user dragged: its centre sits Offset away from the centre of its element.
/// </summary>
public sealed record LabelPlacementManualRelative(Vector Offset) : ILabelPlacementManual
{
    public string Description => "Manual";

    public bool IsDataEqual(ILabelPlacement other) => Equals(other as LabelPlacementManualRelative);

    public sealed class Serializer : CompositeSerializer<LabelPlacementManualRelative>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Vector>(0, nameof(Offset));
        }
    }
}
