/*
 * Defines a styling target with no state whose selector wraps an AnnotationTypeSelector for
 * DumbbellConnectorAnnotation in a DescendantsOfSelector. Every instance is interchangeable,
 * because equality and the subset check depend only on the runtime type.
 */
using System.Runtime.CompilerServices;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// As a record with no fields, the compiler-generated Equals(object) and GetHashCode already treat
/// all instances as equal, which agrees with the interface Equals below.
/// </summary>
public sealed record AllDumbbellConnectorCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllDumbbellConnectorCustomizationTarget;

    public ISyntaxNodeSelector GetSelector() =>
        new DescendantsOfSelector(
            new AnnotationTypeSelector<DumbbellConnectorAnnotation>()
        );

    /// <summary>
    /// True only for another instance of this type, so this target counts as a subset of itself and
    /// of no other target type.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target is AllDumbbellConnectorCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<AllDumbbellConnectorCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
