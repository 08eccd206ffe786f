/*
 * Defines a styling target with no state that selects nodes carrying SeriesLabelAnnotation, and
 * that counts as contained in both itself and the general all-labels target. Its only constructor
 * is marked obsolete.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllSeriesLabelCustomizationTarget : IStaticCustomizationTarget
{
    /// <summary>
    /// The attribute sits on the sole explicit constructor, so every new expression for this type
    /// in source draws a compiler warning.
    /// </summary>
    [Obsolete("Rather use SeriesLabelOfTypeCustomizationTarget")]
    public AllSeriesLabelCustomizationTarget() { }

    public bool Equals(IStaticCustomizationTarget? other) => other is AllSeriesLabelCustomizationTarget;

    /// <summary>
    /// Returns early on the same reference; null or non-target objects give false.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    public override int GetHashCode() => -121299956;

    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<SeriesLabelAnnotation>();

    /// <summary>
    /// For example, IsSubsetOf(new AllLabelsCustomizationTarget()) is true, while IsSubsetOf(new
    /// AllSeriesCustomizationTarget()) is false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => 
        target is AllSeriesLabelCustomizationTarget or AllLabelsCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<AllSeriesLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
