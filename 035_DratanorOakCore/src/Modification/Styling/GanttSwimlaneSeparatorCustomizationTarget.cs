/*
 * Identifies the separator of one gantt swimlane as a styling target, keyed by its swimlane key.
 * Equality and hashing use that key, GetSelector passes it to a swimlane separator selector, and
 * IsSubsetOf accepts only a separator target with the same key. The nested Serializer stores the
 * key and skips the constructor when reading.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Represents the separator of a specific gantt chart swimlane.
/// </summary>
public sealed class GanttSwimlaneSeparatorCustomizationTarget(
    GanttSwimlaneKey swimlaneKey
    ) : IStaticCustomizationTarget
{
    #region Public Properties

    public GanttSwimlaneKey SwimlaneKey { get; } = swimlaneKey;

    #endregion

    #region Public Methods

    #region Equals / GetHashCode

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;

        if (other is null) return false;

        return other is GanttSwimlaneSeparatorCustomizationTarget o
            && o.SwimlaneKey == SwimlaneKey;
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;

        if (obj is null) return false;

        if (obj is not IStaticCustomizationTarget a) return false;

        return Equals(a);
    }

    /// <summary>
    /// The hash is the key's hash offset by a fixed seed, matching Equals, which compares only the
    /// key.
    /// </summary>
    public override int GetHashCode()
        => 204944606 + SwimlaneKey.GetHashCode();

    #endregion

    #region ISerializableStyleTarget

    public ISyntaxNodeSelector GetSelector()
        => new GanttSpecificSwimlaneSeparatorSelector(SwimlaneKey);

    /// <summary>
    /// Separators of other swimlanes and all other target types yield false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            GanttSwimlaneSeparatorCustomizationTarget t => t.SwimlaneKey == SwimlaneKey,
            _ => false,
        };

    #endregion

    #endregion

    /// <summary>
    /// Serializer for <see cref="GanttSwimlaneSeparatorCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttSwimlaneSeparatorCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Index 0 ties the swimlane key to its slot in serialized form.
            RegisterMember<GanttSwimlaneKey>(0, nameof(GanttSwimlaneSeparatorCustomizationTarget.SwimlaneKey));
        }
    }
}
