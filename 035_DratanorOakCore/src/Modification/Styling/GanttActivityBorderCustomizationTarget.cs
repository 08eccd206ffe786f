/*
 * Identifies the border of one gantt activity, given by its row key, as a styling target. The
 * selector starts from the row with that key, derives its north and south cell selectors, and
 * combines them. Equality and hashing use the key alone, and IsSubsetOf accepts only a border
 * target with the same key. The nested Serializer stores the key and skips the constructor.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Represents the border of a specific gantt chart activity.
/// </summary>
public sealed class GanttActivityBorderCustomizationTarget(
    StructureDimensionKey key
    ) : IStaticCustomizationTarget
{
    #region Public Properties

    public StructureDimensionKey Key { get; } = key;

    #endregion

    #region Public Methods

    #region Equals / GetHashCode

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;

        if (other is null) return false;

        return other is GanttActivityBorderCustomizationTarget o
            && o.Key == Key;
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;

        if (obj is null) return false;

        if (obj is not IStaticCustomizationTarget a) return false;

        return Equals(a);
    }

    public override int GetHashCode()
        => 990326508 + Key.GetHashCode();
    #endregion

    #region ISerializableStyleTarget

    public ISyntaxNodeSelector GetSelector()
    {
        // All three selectors share one row selector built from a single-element collection
        // holding the key.
        var activity = new RowsSelector([Key]);
        var north = new NorthCellSelector(activity);
        var south = new SouthCellSelector(activity);

        // AllSelector receives the negation of the north selection and the south selection.
        return new AllSelector(
            new NotSelector(north),
            south);
    }

    /// <summary>
    /// No broader border target is recognised here, so only a border target for the same activity
    /// covers this one.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            GanttActivityBorderCustomizationTarget t => t.Key == Key,
            _ => false,
        };

    #endregion
#endregion

    /// <summary>
    /// Serializer for <see cref="GanttActivityBorderCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttActivityBorderCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<StructureDimensionKey>(0, nameof(GanttActivityBorderCustomizationTarget.Key));
        }
    }
}
