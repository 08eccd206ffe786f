/*
 * Parameterless "Far" label placement for value lines. Equality is purely by runtime type, so
 * every instance equals the shared Instance, and its serializer registers no members at all.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class ValueLineLabelPlacementFar : ILabelPlacement, IDataEquatable<ILabelPlacement>
    {
        public ValueLineLabelPlacementFar() { }

        public static ValueLineLabelPlacementFar Instance { get; } = new();

        public string Description => "Far";

        public bool IsDataEqual(ILabelPlacement other) => other is ValueLineLabelPlacementFar;

        public class Serializer : CompositeSerializer<ValueLineLabelPlacementFar>
        {
            protected override void Configure() { }
        }
    }
}
