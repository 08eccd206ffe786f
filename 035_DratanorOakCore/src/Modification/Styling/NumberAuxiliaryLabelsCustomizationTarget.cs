/*
 * Selects auxiliary label nodes that sit beneath any of five kinds of auxiliary annotation, and
 * holds no state. Equality depends only on the runtime type, so all instances are interchangeable
 * and share one constant hash. IsSubsetOf reports containment in itself and in the
 * all-auxiliary-labels target.
 */
namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets all numbers in this chart, including the value numbers as well as connector
/// and level difference numbers.
/// </summary>
public sealed class NumberAuxiliaryLabelsCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<NumberAuxiliaryLabelsCustomizationTarget>
    {
        /// <summary>
        /// No members are registered because the type holds no state.
        /// </summary>
        protected override void Configure() => SkipConstructor = true;
    }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other is null) return false;
        return other is NumberAuxiliaryLabelsCustomizationTarget;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj == this) return true;
        if (obj is null) return false;
        // Objects that are not customization targets never compare equal. Targets go to the typed
        // overload, which tests the runtime type.
        if (obj is not IStaticCustomizationTarget other) return false;
        return Equals(other);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => -2947811;

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        // A node matches only if it carries an auxiliary label annotation and also descends from a
        // node with one of the listed auxiliary annotations. A label that sits under any other
        // annotation kind is not matched.
        return new AllSelector(
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(),
            AnySelector.Create([
                new DescendantsOfSelector(new AnnotationTypeSelector<ClusteredValueJumpAuxiliaryAnnotation>()),
                new DescendantsOfSelector(new AnnotationTypeSelector<LevelDifferenceAuxiliaryAnnotation>()),
                new DescendantsOfSelector(new AnnotationTypeSelector<StackedValueJumpAuxiliaryAnnotation>()),
                new DescendantsOfSelector(new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation>()),
                new DescendantsOfSelector(new AnnotationTypeSelector<ValueLineAuxiliaryAnnotation>())
            ]));
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is AllAuxiliaryLabelCustomizationTarget ||
            target is NumberAuxiliaryLabelsCustomizationTarget)
            return true;
        return false;
    }
}
