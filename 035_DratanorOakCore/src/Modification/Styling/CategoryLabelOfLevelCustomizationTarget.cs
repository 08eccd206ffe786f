/*
 * Defines a styling target for category labels at one axis level, keyed by a StructureDimensionKey
 * and an IAxisLevel. Its selector requires all three of CategoryLabelAnnotation,
 * LabelLevelSelector for the level and DescendantOfCategorySelector for the key. Equality and
 * hashing use both values. For subset checks, key K at level L is under the category label target
 * for K but not for another key, and under an all-labels-of-level target only when its level
 * equals L. The serializer still lists an older int-typed entry that migration turns into the
 * Level member.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;
    using Dratanor.Oak.Core.Tables;
    using Dratanor.Serialization.Composites;
    using System;

    using Dratanor.Oak.Core.Migrators;

    /// <summary>
    /// A target for customizing a single axis label.
    /// </summary>
    public sealed class CategoryLabelOfLevelCustomizationTarget : IStaticCustomizationTarget
    {
        /// <summary>
        /// Initializes new instance of <see cref="CategoryLabelOfLevelCustomizationTarget"/>
        /// </summary>
        /// <param name="categoryKey">The key of the category of the label</param>
        /// <param name="level">The axis level</param>
        public CategoryLabelOfLevelCustomizationTarget(StructureDimensionKey categoryKey, IAxisLevel level)
        {
            this.CategoryKey = categoryKey;
            // Both values take part in equality, hashing, the selector and every subset check.
            this.Level = level;
        }

        /// <inheritdoc/>
        public StructureDimensionKey CategoryKey { get; }

        /// <inheritdoc/>
        public IAxisLevel Level { get; }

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

            if (other is not CategoryLabelOfLevelCustomizationTarget typed)
            {
                return false;
            }

            // Two targets are equal only when both the category key and the level match.
            return this.CategoryKey.Equals(typed.CategoryKey) && this.Level.Equals(typed.Level);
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

            // Non-target objects are rejected. Targets go through the interface overload so both
            // Equals methods agree.
            if (obj is not IStaticCustomizationTarget target)
            {
                return false;
            }

            return this.Equals(target);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(this.CategoryKey, this.Level);

        /// <inheritdoc/>
        public ISyntaxNodeSelector GetSelector()
            => new AllSelector(
                new AnnotationTypeSelector<CategoryLabelAnnotation>(),
                new LabelLevelSelector(this.Level),
                new DescendantOfCategorySelector(this.CategoryKey));

        /// <inheritdoc/>
        public bool IsSubsetOf(IStaticCustomizationTarget target)
            => target switch
            {
                AllLabelsCustomizationTarget _ => true,
                AllCategoryLabelCustomizationTarget _ => true,
                CategoryLabelCustomizationTarget typed => typed.CategoryKey == this.CategoryKey,
                AllCategoryLabelOfLevelCustomizationTarget typed => typed.Level.Equals(this.Level),
                CategoryLabelOfLevelCustomizationTarget typed => typed.CategoryKey == this.CategoryKey && typed.Level.Equals(this.Level),
                _ => false,
            };

        public sealed class Serializer : CompositeSerializer<CategoryLabelOfLevelCustomizationTarget>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                // Index 0 holds the category key and index 2 the level. Index 1 is kept only for
                // the older int-typed entry that migration reads.
                this.RegisterMember<StructureDimensionKey>(0, nameof(CategoryKey));
                this.RegisterMigration<int>(1);
                this.RegisterMember<IAxisLevel>(2, nameof(Level));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Passes indices 1 and 2 to AxisLevelMigrator.MigrateOldDateLevel, so data that
                // still has the int entry at index 1 is brought into the Level member at index 2.
                AxisLevelMigrator.MigrateOldDateLevel(message, 1, 2);
            }
        }
    }
}
