/*
 * Parameterless label placement described as "CenterLinePoint". IsDataEqual checks only the
 * runtime type, so any two instances are data-equal, and the nested serializer's empty Configure
 * registers no members.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class LabelPlacementPointCenter : ILabelPlacement, IDataEquatable<ILabelPlacement>
    {
        public LabelPlacementPointCenter() { }

        public static LabelPlacementPointCenter Instance { get; } = new();

        public string Description => "CenterLinePoint";

        public bool IsDataEqual(ILabelPlacement other) => other is LabelPlacementPointCenter;

        public class Serializer : CompositeSerializer<LabelPlacementPointCenter>
        {
            protected override void Configure() { }
        }
    }
}
