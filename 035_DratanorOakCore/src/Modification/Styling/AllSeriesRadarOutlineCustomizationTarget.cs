/*
 * Defines a styling target with no state that selects nodes carrying PlotSeriesGraphicsAnnotation
 * through one AnnotationTypeSelector. Its identity is the runtime type alone.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllSeriesRadarOutlineCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllSeriesRadarOutlineCustomizationTarget;

    /// <summary>
    /// Same-reference shortcut; otherwise the interface overload decides, and null gives false.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Constant hash, so all equal instances hash alike.
    /// </summary>
    public override int GetHashCode() => 1731254094;

    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>();

    /// <summary>
    /// Accepts only this type as a superset.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) =>
        target is AllSeriesRadarOutlineCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<AllSeriesRadarOutlineCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
