/*
 * Defines a styling target with no state that selects nodes carrying IPlotSeriesAnnotation through
 * one AnnotationTypeSelector. Instances are equal whenever their runtime types match.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllSeriesCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllSeriesCustomizationTarget;

    /// <summary>
    /// Same-reference shortcut first; null or a non-target object gives false.
    /// </summary>
    public override bool Equals(object? obj) => 
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Fixed hash, consistent with every instance being equal.
    /// </summary>
    public override int GetHashCode() => 221999560;

    
    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<IPlotSeriesAnnotation>();


    /// <summary>
    /// True only for this type; for example, IsSubsetOf(new
    /// AllSeriesRadarFillCustomizationTarget()) returns false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllSeriesCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllSeriesCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
