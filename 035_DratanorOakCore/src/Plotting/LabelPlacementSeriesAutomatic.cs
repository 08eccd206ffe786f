/*
 * Parameterless "Automatic" label placement. IsDataEqual tests only the runtime type, so the
 * cached instance behind Instance and any newly constructed one count as equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class LabelPlacementSeriesAutomatic : ILabelPlacement, IDataEquatable<ILabelPlacement>
    {
        private static readonly LabelPlacementSeriesAutomatic s_instance = new();

        public LabelPlacementSeriesAutomatic() { }

        public static LabelPlacementSeriesAutomatic Instance => s_instance;

        public string Description => "Automatic";

        public bool IsDataEqual(ILabelPlacement other) => other is LabelPlacementSeriesAutomatic;

        public class Serializer : CompositeSerializer<LabelPlacementSeriesAutomatic>
        {
            /// <summary>
            /// Besides setting SkipConstructor, Configure registers no members, unlike the
            /// serializer of the Outside placement, which registers its alignment.
            /// </summary>
            protected override void Configure()
                => this.SkipConstructor = true;
        }
    }
}
