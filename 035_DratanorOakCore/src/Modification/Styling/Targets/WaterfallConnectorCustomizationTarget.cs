/*
 * Styling target for nodes carrying WaterfallConnectorAnnotation. As a class with no state rather
 * than a record struct, it defines equality itself, and any two instances compare equal.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

public sealed class WaterfallConnectorCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is not null && other is WaterfallConnectorCustomizationTarget;

    public override bool Equals(object? obj) => Equals(obj as IStaticCustomizationTarget);

    /// <summary>
    /// A fixed hash code keeps GetHashCode consistent with Equals, since every instance equals
    /// every other.
    /// </summary>
    public override int GetHashCode() => -134444762;
    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<WaterfallConnectorAnnotation>();
    /// <summary>
    /// Only another waterfall connector target contains it.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target is WaterfallConnectorCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<WaterfallConnectorCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
