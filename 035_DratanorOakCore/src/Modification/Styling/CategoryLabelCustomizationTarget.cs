/*
 * Defines a styling target for the label of one category, identified by a StructureDimensionKey.
 * Its selector matches CategoryLabelAnnotation nodes that also pass DescendantOfCategorySelector
 * for that key. Two targets are equal exactly when their keys are equal. For subset checks it sits
 * under the all-labels and all-category-labels targets, and under another target of this type only
 * when both keys match, so a target for category A is not a subset of one for B.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Oak.Core.Tables;
    using Dratanor.Serialization.Composites;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A target for customizing a single category label.
    /// </summary>
    public sealed class CategoryLabelCustomizationTarget : IStaticCustomizationTarget
    {
        /// <summary>
        /// Initializes new instance of <see cref="CategoryLabelCustomizationTarget"/>
        /// </summary>
        /// <param name="categoryKey">The key of the category of the label</param>
        public CategoryLabelCustomizationTarget(StructureDimensionKey categoryKey)
        {
            // The key is the only state, and it drives equality, hashing, the selector and the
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

            if (other is not CategoryLabelCustomizationTarget typed)
            {
                return false;
            }

            // Same type is not enough: the keys must match, so targets for different categories
            // stay distinct in sets.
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

            // Non-target objects are never equal. Targets go through the interface overload so
            // both Equals methods agree.
            if (obj is not IStaticCustomizationTarget target)
            {
                return false;
            }

            return this.Equals(target);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => -1212999560 + EqualityComparer<StructureDimensionKey>.Default.GetHashCode(this.CategoryKey);

        /// <inheritdoc/>
        public ISyntaxNodeSelector GetSelector()
            => new AllSelector(
                new AnnotationTypeSelector<CategoryLabelAnnotation>(),
                new DescendantOfCategorySelector(this.CategoryKey));

        /// <inheritdoc/>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => target switch
            {
                AllLabelsCustomizationTarget _ => true,
                AllCategoryLabelCustomizationTarget _ => true,
                CategoryLabelCustomizationTarget typed => typed.CategoryKey == this.CategoryKey,
                _ => false,
            };

        public sealed class Serializer : CompositeSerializer<CategoryLabelCustomizationTarget>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                // CategoryKey is stored under index 0, its only serialized member.
                this.RegisterMember<StructureDimensionKey>(0, nameof(CategoryKey));
            }
        }
    }
}
