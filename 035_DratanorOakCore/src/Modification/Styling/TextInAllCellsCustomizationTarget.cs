/*
 * Targets all text in table cells and holds no state, so any two instances are equal and share one
 * constant hash. GetSelector matches nodes that descend from a TextFlowSyntaxAnnotation node. It
 * is the widest of the cell-text targets: the column, row and specific-cell targets all report
 * themselves as its subsets, while it is a subset only of itself.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Customization target for all text in all table cells.
/// </summary>
public sealed class TextInAllCellsCustomizationTarget :
    IStaticCustomizationTarget,
    IEquatable<IStaticCustomizationTarget>
{
    public bool Equals(IStaticCustomizationTarget? other)
    {
        // The reference check is a shortcut; any other instance of this class is equal as well.
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;
        return other is TextInAllCellsCustomizationTarget;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        // Null and objects outside the target interface fail this test and return false.
        if (obj is not IStaticCustomizationTarget o) return false;
        return Equals(o);
    }

    public override int GetHashCode() => 983467;

    public ISyntaxNodeSelector GetSelector()
    {
        return new DescendantsOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>());
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is TextInAllCellsCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<TextInAllCellsCustomizationTarget>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
