/*
 * Selects the category labels of one axis level by joining an AnnotationTypeSelector for
 * CategoryLabelAnnotation with a LabelLevelSelector for Level in an AllSelector. Equality and the
 * hash code both come from Level. IsSubsetOf places the target inside the all-labels and
 * all-category-labels targets, and inside a level target with an equal level. The Serializer also
 * reads an older int field and migrates it into the level.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllCategoryLabelOfLevelCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllCategoryLabelOfLevelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Index 0 holds an older int form of the level, and index 1 holds the IAxisLevel
            // itself.
            RegisterMigration<int>(0);
            RegisterMember<IAxisLevel>(1, nameof(Level));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Converts the int in field 0 into the axis level in field 1, so older data still
            // fills Level.
            Oak.Core.Migrators.AxisLevelMigrator.MigrateOldDateLevel(message, fromField: 0, toField: 1);
        }
    }

    public AllCategoryLabelOfLevelCustomizationTarget(IAxisLevel level)
    {
        Level = level;
    }

    public IAxisLevel Level { get; }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        if (other is not AllCategoryLabelOfLevelCustomizationTarget t)
        {
            return false;
        }

        // Two targets are equal exactly when their levels are, as judged by the level's own
        // Equals.
        return Level.Equals(t.Level);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this))
        {
            return true;
        }

        if (obj is null)
        {
            return false;
        }

        if (obj is not IStaticCustomizationTarget t)
        {
            return false;
        }

        return Equals(t);
    }

    public override int GetHashCode()
    {
        // The hash is built from Level alone, which matches Equals.
        return HashCode.Combine(Level);
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AllSelector(
            new AnnotationTypeSelector<CategoryLabelAnnotation>(),
            new LabelLevelSelector(Level)
        );
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Because && binds tighter than ||, this reads as (AllLabels or AllCategoryLabel) || (a
        // level target whose Level equals this one).
        return target is AllLabelsCustomizationTarget
               or AllCategoryLabelCustomizationTarget
               || target is AllCategoryLabelOfLevelCustomizationTarget t
               && t.Level.Equals(Level);
    }
}
