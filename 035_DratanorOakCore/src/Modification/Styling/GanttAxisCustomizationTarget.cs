/*
 * Identifies the date axis of a gantt chart as a styling target; it has no state, so any two
 * instances are equal and hash to the same constant. Its selector matches DateAxisAnnotation
 * nodes, and only another axis target covers it.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Represents a specific gantt chart axis.
/// </summary>
public sealed class GanttAxisCustomizationTarget : IStaticCustomizationTarget
{
    #region Public Methods

    #region Equals / GetHashCode

    /// <summary>
    /// Only the type is checked, since there are no fields to compare.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;

        if (other is null) return false;

        return other is GanttAxisCustomizationTarget;
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;

        if (obj is null) return false;

        if (obj is not IStaticCustomizationTarget a) return false;

        return Equals(a);
    }

    public override int GetHashCode()
        => -1975413580;
    #endregion

    #region ISerializableStyleTarget

    public ISyntaxNodeSelector GetSelector()
        => new AnnotationTypeSelector<DateAxisAnnotation>();

    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            GanttAxisCustomizationTarget => true,
            _ => false,
        };

    #endregion
#endregion

    /// <summary>
    /// Serializer for <see cref="GanttAxisCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttAxisCustomizationTarget>
    {
        protected override void Configure()
        {
            // No members are registered, because the type has no state to store.
            SkipConstructor = true;
        }
    }
}
