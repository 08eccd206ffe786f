/*
 * Defines a stateless styling target for the title label of the category axis. Its selector
 * requires both an AxisTitleLabelAnnotation and a ChildOfSelector match on CategoryAxisAnnotation.
 * It reports itself as a subset of the all-labels target, the all-axis-titles target and itself,
 * and of nothing else. Equality is by type alone, with a constant hash to match, so all instances
 * are interchangeable.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Serialization.Composites;
    using System;

    /// <summary>
    /// Target referring to the <see cref="CategoryAxisAnnotation.CategoriesAxisFrame"/> title label
    /// </summary>
    /// <seealso cref="CategoryAxisCustomizationTarget"/>
    public sealed class CategoryAxisTitleCustomizationTarget : IStaticCustomizationTarget
    {
        /// <summary>
        /// Initializes new instance of the <see cref="CategoryAxisTitleCustomizationTarget"/>. 
        /// </summary>
        public CategoryAxisTitleCustomizationTarget()
        {
            // nothing to do
        }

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

            // With no fields, every instance of this type equals every other. A different target
            // type, even another axis title target, does not.
            return other is CategoryAxisTitleCustomizationTarget;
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

            // Non-target objects are rejected here. Targets are passed to the interface overload
            // so the two Equals methods give the same answer.
            if (obj is not IStaticCustomizationTarget target)
            {
                return false;
            }

            return this.Equals(target);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => -558930714;

        /// <inheritdoc/>
        public ISyntaxNodeSelector GetSelector()
            => new AllSelector(
                new AnnotationTypeSelector<AxisTitleLabelAnnotation>(),
                new ChildOfSelector(new AnnotationTypeSelector<CategoryAxisAnnotation>()));

        /// <inheritdoc/>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => target switch
            {
                AllLabelsCustomizationTarget _ => true,
                AllAxisTitleCustomizationTarget _ => true,
                CategoryAxisTitleCustomizationTarget _ => true,
                _ => false,
            };

        /// <summary>
        /// Nothing is registered for serialization because the target holds no data.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<CategoryAxisTitleCustomizationTarget>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
            }
        }
    }
}
