/*
 * Defines a styling target with no state that selects nodes carrying PlotMarkerGraphicsAnnotation
 * through one AnnotationTypeSelector. Equality and the subset check depend only on the runtime
 * type.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllSeriesMarkerCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllSeriesMarkerCustomizationTarget;

    /// <summary>
    /// Same-reference shortcut, then delegation to the interface overload; null yields false.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// A constant hash matches an Equals that treats all instances as equal.
    /// </summary>
    public override int GetHashCode() => -12129602;

    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>();

    /// <summary>
    /// Accepts only this same type.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllSeriesMarkerCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllSeriesMarkerCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
