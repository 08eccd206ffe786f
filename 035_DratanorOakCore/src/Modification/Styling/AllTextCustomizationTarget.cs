/*
 * Defines a styling target with no state whose selector wraps an AnnotationTypeSelector for
 * TextFlowSyntaxAnnotation in a DescendantsOfSelector. Equality and the subset check depend only
 * on the runtime type.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllTextCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllTextCustomizationTarget;

    /// <summary>
    /// Unlike most targets here, object equality tests this concrete type directly instead of
    /// delegating to the interface overload; the result is the same: true for any instance of this
    /// class, false for null.
    /// </summary>
    public override bool Equals(Object? other) => other is AllTextCustomizationTarget;

    /// <summary>
    /// A constant hash suits an Equals under which every instance is equal.
    /// </summary>
    public override int GetHashCode() => 1432;

    public ISyntaxNodeSelector GetSelector() => new DescendantsOfSelector(
        new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()
    );

    /// <summary>
    /// True only for this same type.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) =>
        target is AllTextCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<AllTextCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
