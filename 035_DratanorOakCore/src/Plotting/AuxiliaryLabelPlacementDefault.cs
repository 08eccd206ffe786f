/*
 * Label placement with no parameters: IsDataEqual checks only the runtime type, so the shared
 * Instance and any newly constructed one compare equal, and the nested serializer registers no
 * members.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class AuxiliaryLabelPlacementDefault : ILabelPlacement, IDataEquatable<ILabelPlacement>
    {
        public AuxiliaryLabelPlacementDefault() { }

        public static AuxiliaryLabelPlacementDefault Instance { get; } = new();

        public string Description => "Default";

        public bool IsDataEqual(ILabelPlacement other) => other is AuxiliaryLabelPlacementDefault;

        public class Serializer : CompositeSerializer<AuxiliaryLabelPlacementDefault>
        {
            protected override void Configure() { }
        }
    }
}
