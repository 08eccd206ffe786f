/*
 * Defines a styling target with no state that selects IPlotSeriesAnnotation, the same selector
 * AllSeriesCustomizationTarget builds. The two reach the same nodes yet stay distinct, since
 * neither Equals nor IsSubsetOf relates them.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllSeriesRadarFillCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) =>
        other is AllSeriesRadarFillCustomizationTarget;

    /// <summary>
    /// Returns early on the same reference; null or a non-target object gives false.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Fixed hash, consistent with every instance being equal under Equals.
    /// </summary>
    public override int GetHashCode() => 1731254093;

    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<IPlotSeriesAnnotation>();

    /// <summary>
    /// True only for this type, so it is not treated as contained in the all-series target.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) =>
        target is AllSeriesRadarFillCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<AllSeriesRadarFillCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
