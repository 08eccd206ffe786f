/*
 * Targets every series label of one label type across all series, by handing the type to a
 * label-type selector. Equality and the hash depend only on the type. It counts itself contained
 * in the all-labels target and in any target of this class with the same type.
 */
namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets series labels of a given type
/// </summary>
public sealed class SeriesLabelOfTypeCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<SeriesLabelOfTypeCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<SeriesLabelType>(0u, nameof(Type));
        }
    }

    public SeriesLabelOfTypeCustomizationTarget(SeriesLabelType type)
    {
        Type = type;
    }

    public SeriesLabelType Type { get; }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other == null) return false;
        if (other is not SeriesLabelOfTypeCustomizationTarget target) return false;
        return Type == target.Type;
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;
        if (obj is not IStaticCustomizationTarget castObj) return false;
        return Equals(castObj);
    }

    /// <summary>
    /// Adding a constant offset to the type's hash keeps equal types hashing equal, since Equals
    /// compares only the type.
    /// </summary>
    public override int GetHashCode() => 2049151605 + Type.GetHashCode();

    public ISyntaxNodeSelector GetSelector()
    {
        return new SeriesLabelTypeSelector(Type);
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is AllLabelsCustomizationTarget)
            return true;
        // The all-series-labels target is not checked here, so it is not reported as containing
        // this one.
        if (target is SeriesLabelOfTypeCustomizationTarget tgt)
            return tgt.Type == Type;
        return false;
    }
}
