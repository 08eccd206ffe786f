/*
 * Defines a styling target with no state that pairs, in an AllSelector, a match on
 * AxisTitleLabelAnnotation with a ChildOfSelector built on ValueAxisAnnotation. It counts as
 * contained in three targets: itself, the all-labels target and the all-axis-title target.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllValueAxisTitleLabelCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) =>
        other is AllValueAxisTitleLabelCustomizationTarget;

    /// <summary>
    /// Same-reference shortcut; null or a non-target object gives false.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Constant hash, consistent with every instance being equal.
    /// </summary>
    public override int GetHashCode() => -559930714;

    /// <summary>
    /// Uses ChildOfSelector around the value-axis match, where the Gantt label targets use
    /// DescendantsOfSelector around their parent annotation.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector(
            new AnnotationTypeSelector<AxisTitleLabelAnnotation>(),
            new ChildOfSelector(
                new AnnotationTypeSelector<ValueAxisAnnotation>()
            )
        );

    /// <summary>
    /// Three types are accepted; for example, IsSubsetOf(new AllAxisTitleCustomizationTarget()) is
    /// true, but IsSubsetOf(new AllValueAxisLabelCustomizationTarget()) is false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) =>
        target is AllLabelsCustomizationTarget or AllAxisTitleCustomizationTarget or AllValueAxisTitleLabelCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<AllValueAxisTitleLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
