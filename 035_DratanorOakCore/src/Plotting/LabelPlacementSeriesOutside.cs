/*
 * Outside label placement carrying a Far or Near alignment. The private constructor limits
 * construction in code to the two cached instances exposed as Far and Near. Both share the
 * description "Outside", so callers must read Alignment to tell them apart, and both equality
 * methods compare Alignment alone.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class LabelPlacementSeriesOutside : ILabelPlacement, IDataEquatable<ILabelPlacement>,
        IEquatable<LabelPlacementSeriesOutside>
    {
        private static readonly LabelPlacementSeriesOutside s_instanceFar = new(LabelSeriesOutsideAlignment.Far);
        private static readonly LabelPlacementSeriesOutside s_instanceNear = new(LabelSeriesOutsideAlignment.Near);

        private LabelPlacementSeriesOutside(LabelSeriesOutsideAlignment alignment) => Alignment = alignment;

        public static LabelPlacementSeriesOutside Far => s_instanceFar;

        public static LabelPlacementSeriesOutside Near => s_instanceNear;

        public LabelSeriesOutsideAlignment Alignment { get; }

        public string Description => "Outside";

        /// <summary>
        /// When other is null, the lifted comparison against a null alignment yields false.
        /// </summary>
        public bool Equals(LabelPlacementSeriesOutside? other) => Alignment == other?.Alignment;

        public bool IsDataEqual(ILabelPlacement other)
            => other is LabelPlacementSeriesOutside lso && Alignment == lso.Alignment;

        public class Serializer : CompositeSerializer<LabelPlacementSeriesOutside>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                this.RegisterMember<LabelSeriesOutsideAlignment>(0, nameof(Alignment));
            }

            /// <summary>
            /// Stored data that lacks member 0 gets Far as its alignment during migration.
            /// </summary>
            protected override void Migrate(IMigrationMessage message)
                => message.SetMigrationDefaultValue(0, LabelSeriesOutsideAlignment.Far);
        }
    }
}
