/*
 * Targets every label on an auxiliary shape, as a stateless value type. GetSelector joins two
 * conditions: the node is an auxiliary shape label annotation, and it lies beneath an auxiliary
 * shape annotation. With no fields, every instance equals every other, so Equals, the operators
 * and the zero hash all agree. ToString prints only the type name in braces.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

/// <summary>
/// Represents customization target for all auxiliary shape labels in a chart.
/// </summary>
public readonly struct AllAuxiliaryShapeLabelsCustomizationTarget :
    IStaticCustomizationTarget, IEquatable<AllAuxiliaryShapeLabelsCustomizationTarget>
{
    /// <inheritdoc />
    public bool Equals(IStaticCustomizationTarget? other)
    {
        // The argument arrives boxed as the interface; any boxed instance of this struct counts as
        // equal, while null and other targets do not.
        return other is AllAuxiliaryShapeLabelsCustomizationTarget;
    }

    /// <inheritdoc />
    public ISyntaxNodeSelector GetSelector()
    {
        return new AllSelector([
            new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>(), 
            new DescendantsOfSelector(
                new AnnotationTypeSelector<IAuxiliaryShapeSyntaxAnnotation>()),
        ]);
    }

    /// <inheritdoc />
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Only the same target contains it.
        return target is AllAuxiliaryShapeLabelsCustomizationTarget;
    }

    public override string ToString()
    {
        // Builds "AllAuxiliaryShapeLabelsCustomizationTarget { }" from the name, then " { ", then
        // no member text and no extra space because PrintMembers returns false, and finally the
        // closing brace.
        var builder = new System.Text.StringBuilder();
        builder.Append("AllAuxiliaryShapeLabelsCustomizationTarget");
        builder.Append(" { ");
        if (PrintMembers(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    private bool PrintMembers(System.Text.StringBuilder builder)
    {
        // There are no members to print, so nothing is appended, and false tells ToString to skip
        // the separating space.
        return false;
    }

    public static bool operator !=(AllAuxiliaryShapeLabelsCustomizationTarget left, AllAuxiliaryShapeLabelsCustomizationTarget right) => !(left == right);

    /// <summary>
    /// Resolves to the struct overload of Equals, which always returns true, so == is always true
    /// and != always false.
    /// </summary>
    public static bool operator ==(AllAuxiliaryShapeLabelsCustomizationTarget left, AllAuxiliaryShapeLabelsCustomizationTarget right) => left.Equals(right);

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // A constant hash matches the rule that all instances are equal.
        return 0;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // A boxed instance of this struct goes to the struct overload and is equal; null or any
        // other object is not.
        return obj is AllAuxiliaryShapeLabelsCustomizationTarget other && Equals(other);
    }

    /// <inheritdoc />
    public bool Equals(AllAuxiliaryShapeLabelsCustomizationTarget other)
    {
        // With no fields, any two values are equal.
        return true;
    }

    /// <summary>
    /// Serializer for <see cref="AllAuxiliaryShapeLabelsCustomizationTarget"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AllAuxiliaryShapeLabelsCustomizationTarget>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
