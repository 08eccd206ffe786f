/*
 * Parameterless "Near" counterpart of the Far value line placement. IsDataEqual tests only the
 * runtime type, so all instances compare equal, and the serializer's empty Configure registers no
 * members.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class ValueLineLabelPlacementNear : ILabelPlacement, IDataEquatable<ILabelPlacement>
    {
        public ValueLineLabelPlacementNear() { }

        public static ValueLineLabelPlacementNear Instance { get; } = new();

        public string Description => "Near";

        public bool IsDataEqual(ILabelPlacement other) => other is ValueLineLabelPlacementNear;

        public class Serializer : CompositeSerializer<ValueLineLabelPlacementNear>
        {
            protected override void Configure() { }
        }
    }
}
