/*
 * Defines a styling target that is the union of several member targets. When every member is a
 * marker, data point or data point label target, GetSelector merges their category and series keys
 * into shared CategorySeriesSelector instances instead of building one selector per member. Any
 * other mix falls back to an AnySelector over each member's own selector. The composite is a
 * subset of a target only when every member is, and equality compares members in order.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Foundation;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Serialization.Composites;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;

    /// <summary>
    /// Target combining several targets.
    /// </summary>
    public sealed class CompositeCustomizationTarget : IStaticCustomizationTarget
    {
        /// <summary>
        /// Materializes the sequence once so the composite holds a fixed array.
        /// </summary>
        public static CompositeCustomizationTarget Create(IEnumerable<IStaticCustomizationTarget> targets)
            => new CompositeCustomizationTarget(targets.ToImmutableArray());

        public static CompositeCustomizationTarget Create(params ImmutableArray<IStaticCustomizationTarget> targets)
            => new CompositeCustomizationTarget(targets);

        public CompositeCustomizationTarget(ImmutableArray<IStaticCustomizationTarget> targets)
        {
            this.Targets = targets;
        }

        public ImmutableArray<IStaticCustomizationTarget> Targets { get; }

        /// <inheritdoc/>
        public bool Equals(IStaticCustomizationTarget other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // SequenceEqual makes order matter: a composite of [A, B] is not equal to one of [B,
            // A].
            return other is CompositeCustomizationTarget composite && this.Targets.SequenceEqual(composite.Targets);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is IStaticCustomizationTarget target && this.Equals(target);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.AddRange(this.Targets);
            return hash.ToHashCode();
        }

        public ISyntaxNodeSelector GetSelector()
        {
            // All returns true on an empty sequence, so a composite with no members takes this
            // branch with no keys.
            if (this.Targets.All(x => x is SingleMarkerCustomizationTarget))
            {
                var keys = this.Targets.Cast<SingleMarkerCustomizationTarget>()
                    .Select(x => (x.CategoryKey, SeriesKey: x.SeriesKey));
                // Matches marker graphics annotations through DescendantsOfSelector over the
                // combined category and series keys.
                return new AllSelector(
                    new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>(),
                    new DescendantsOfSelector(CategorySeriesSelector.Create(keys)));
            }

            if (this.Targets.All(x => x is DataPointCustomizationTarget))
            {
                var keys = this.Targets.Cast<DataPointCustomizationTarget>()
                    .Select(x => (x.CategoryKey, SeriesKey: x.SeriesKey));
                // Here the combined key selector itself is the result, with no annotation filter.
                return CategorySeriesSelector.Create(keys);
            }

            if (this.Targets.All(x => x is DataPointLabelCustomizationTarget))
            {
                // Groups label targets by Type so each label type gets one AllSelector over its
                // own keys. For example, two targets of type T1 and one of type T2 yield two
                // selectors joined by AnySelector.
                return AnySelector.Create(this.Targets.Cast<DataPointLabelCustomizationTarget>()
                    .GroupBy(x => x.Type, x => (x.CategoryKey, SeriesKey: x.SeriesKey))
                    .Select(x => new AllSelector(
                        new SeriesLabelTypeSelector(x.Key),
                        new DescendantsOfSelector(CategorySeriesSelector.Create(x)))));
            }

            return AnySelector.Create(this.Targets.Select(x => x.GetSelector()));
        }

        /// <summary>
        /// Every member must be a subset of the target, so an empty composite is a subset of
        /// anything.
        /// </summary>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => this.Targets.All(x => x.IsSubsetOf(target));

        public sealed class Serializer : CompositeSerializer<CompositeCustomizationTarget>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                this.RegisterMember<ImmutableArray<IStaticCustomizationTarget>>(0, nameof(Targets));
            }
        }
    }
}
