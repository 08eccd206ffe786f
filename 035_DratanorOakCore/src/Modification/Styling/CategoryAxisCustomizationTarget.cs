/*
 * Describes a stateless styling target for category axis annotations. It selects syntax nodes
 * carrying CategoryAxisAnnotation and is a subset only of another target of the same type. Because
 * it has no fields, equality depends only on type and the hash is a constant, so every instance is
 * interchangeable in sets and dictionaries.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Serialization.Composites;
    using System;

    /// <summary>
    /// Target referring to the <see cref="CategoryAxisAnnotation.CategoriesAxisFrame"/>
    /// </summary>
    public sealed class CategoryAxisCustomizationTarget : IStaticCustomizationTarget
    {
        /// <summary>
        /// Initializes new instance of the <see cref="CategoryAxisCustomizationTarget"/>. 
        /// </summary>
        public CategoryAxisCustomizationTarget()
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

            // There is no state to compare, so any other instance of this type counts as equal,
            // while null and other target types do not.
            return other is CategoryAxisCustomizationTarget;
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

            // Objects that are not targets are never equal. Targets go on to the interface Equals
            // so both overloads agree.
            if (obj is not IStaticCustomizationTarget target)
            {
                return false;
            }

            return this.Equals(target);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => 9927110;

        /// <inheritdoc/>
        public ISyntaxNodeSelector GetSelector()
            => new AnnotationTypeSelector<CategoryAxisAnnotation>();

        /// <inheritdoc/>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => target switch
            {
                CategoryAxisCustomizationTarget _ => true,
                _ => false,
            };

        /// <summary>
        /// No members are registered, since an instance carries nothing beyond its type.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<CategoryAxisCustomizationTarget>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
            }
        }
    }
}
