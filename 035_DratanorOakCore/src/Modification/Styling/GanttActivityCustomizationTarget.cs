/*
 * Identifies one gantt activity, given by its row key, as a styling target. Its selector matches
 * cell annotations among descendants of the row with that key. Equality and hashing use the key,
 * so two targets for the same row are interchangeable, and IsSubsetOf accepts only an activity
 * target with the same key. The nested Serializer stores the key.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Represents a specific gantt chart activity.
/// </summary>
public sealed class GanttActivityCustomizationTarget(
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

        return other is GanttActivityCustomizationTarget o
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
        => 197127699 + Key.GetHashCode();

    #endregion

    #region ISerializableStyleTarget

    /// <summary>
    /// AnnotationTypeSelector keeps cell annotation nodes, and the DescendantsOfSelector limits
    /// them to nodes below the row selected by the key.
    /// </summary>
    public ISyntaxNodeSelector GetSelector()
        => new AllSelector(
            new AnnotationTypeSelector<CellSyntaxAnnotation>(),
            new DescendantsOfSelector(
                    new RowsSelector([Key])
                )
            );

    /// <summary>
    /// Activity targets for other keys and all other target types yield false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            GanttActivityCustomizationTarget t => t.Key == Key,
            _ => false,
        };

    #endregion
#endregion

    /// <summary>
    /// Serializer for <see cref="GanttActivityCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttActivityCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<StructureDimensionKey>(0, nameof(GanttActivityCustomizationTarget.Key));
        }
    }
}
