/*
 * Defines a styling target for the total label of one category, identified by a
 * StructureDimensionKey. Its selector matches TotalLabelSyntaxAnnotation nodes that also pass
 * DescendantOfCategorySelector for the key. It counts as a subset of the all-labels and
 * all-total-labels targets, and of another target of this type only when the keys are equal.
 * Equality and the hash both derive from the key alone.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Oak.Core.Tables;
    using Dratanor.Serialization.Composites;
    using System;

    /// <summary>
    /// A target for customizing a single category total label.
    /// </summary>
    public sealed class CategoryTotalLabelCustomizationTarget : IStaticCustomizationTarget
    {
        /// <summary>
        /// Initializes new instance of <see cref="CategoryTotalLabelCustomizationTarget"/>
        /// </summary>
        /// <param name="categoryKey">The key of the category of the label</param>
        public CategoryTotalLabelCustomizationTarget(StructureDimensionKey categoryKey)
        {
            // The key is this target's only state, used by equality, hashing, the selector and the
            // subset check.
            this.CategoryKey = categoryKey;
        }

        /// <inheritdoc/>
        public StructureDimensionKey CategoryKey { get; }

        /// <inheritdoc/>
        public bool Equals(IStaticCustomizationTarget other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }

            if (other is not CategoryTotalLabelCustomizationTarget typed)
            {
                return false;
            }

            // Only a target of the same type with an equal key is equal. A category label target
            // with the same key is not, since its type differs.
            return this.CategoryKey.Equals(typed.CategoryKey);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj is null)
            {
                return false;
            }

            // Non-target objects are rejected. Targets are passed to the interface overload so
            // both Equals methods give one answer.
            if (obj is not IStaticCustomizationTarget target)
            {
                return false;
            }

            return this.Equals(target);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => -1212999560 + this.CategoryKey.GetHashCode();

        /// <inheritdoc/>
        public ISyntaxNodeSelector GetSelector()
            => new AllSelector(
                new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>(),
                new DescendantOfCategorySelector(this.CategoryKey));

        /// <inheritdoc/>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => target switch
            {
                AllLabelsCustomizationTarget _ => true,
                AllTotalLabelsCustomizationTarget _ => true,
                CategoryTotalLabelCustomizationTarget typed => typed.CategoryKey == this.CategoryKey,
                _ => false,
            };

        public sealed class Serializer : CompositeSerializer<CategoryTotalLabelCustomizationTarget>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                // CategoryKey is the single serialized member, at index 0.
                this.RegisterMember<StructureDimensionKey>(0, nameof(CategoryKey));
            }
        }
    }
}
