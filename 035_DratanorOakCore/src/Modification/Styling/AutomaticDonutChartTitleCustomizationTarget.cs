namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Serialization.Composites;
    using System;
    using System.Collections.Immutable;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A target addressing the automatically generated donut plot title only (not the GENERATE asset's title label).
    /// Only matches when the donut plot's title label is a <see cref="ChartTitleLabelAnnotation"/>.
    /// </summary>
    public sealed class AutomaticDonutChartTitleCustomizationTarget : IStaticCustomizationTarget, IEquatable<AutomaticDonutChartTitleCustomizationTarget>
    {
        public AutomaticDonutChartTitleCustomizationTarget()
        {
            // All instances are equivalent
        }

        /// <inheritdoc/>
        public bool Equals(AutomaticDonutChartTitleCustomizationTarget other)
        {
            // Every instance is equal to every other, so past the reference and null checks any
            // non-null instance matches.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }

            // The class has no state, so type alone decides equality; the hash code is therefore a
            // fixed constant.
            return true;
        }

        /// <inheritdoc/>
        public bool Equals(IStaticCustomizationTarget other)
            => other is AutomaticDonutChartTitleCustomizationTarget typed && this.Equals(typed);

        /// <inheritdoc/>
        public override bool Equals(object obj) => this.Equals(obj as AutomaticDonutChartTitleCustomizationTarget);

        /// <inheritdoc/>
        public override int GetHashCode() => 108476418;

        /// <summary>
        /// Matches title label annotations only when the donut-size check also passes, so the
        /// generated asset's title label is left untouched.
        /// </summary>
        public ISyntaxNodeSelector GetSelector()
        {
            // The single-entry AnySelector gives a place for further donut conditions; with one
            // entry it behaves like that entry.
            return AllSelector.Create(
                new AnnotationTypeSelector<ChartTitleLabelAnnotation>(),
                AnySelector.Create(
                    ImmutableCollectionsMarshal.AsImmutableArray(
                        new ISyntaxNodeSelector[]
                        {
                            new DonutSizeNotZeroSelector(),
                        })));
        }

        /// <inheritdoc/>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => target switch
            {
                // This target is a proper subset of all chart title label regardless of the automatic chart title used is a label or an annotation
                AllLabelsCustomizationTarget => true,
                AllChartTitleLabelCustomizationTarget => true,
                AutomaticDonutChartTitleCustomizationTarget => true,
                _ => false,
            };

        public sealed class Serializer : CompositeSerializer<AutomaticDonutChartTitleCustomizationTarget>
        {
            protected override void Configure()
            {
                // The constructor is skipped on load because there are no members to restore.
                this.SkipConstructor = true;
            }
        }
    }
}
