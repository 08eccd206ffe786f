/*
 * Targets text inside a set of table rows and mirrors the column target with row keys. The keys
 * are fixed at construction, equality is set equality with an order-free XOR hash, and GetSelector
 * requires a node to lie in one of the rows and below a text flow node. IsSubsetOf places it below
 * the all-cells target and below row targets that include all of its keys. ContainsRow lets the
 * specific-cells target test its cells' row keys.
 */
using System;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Customization target for all text in a set of specified table rows.
/// </summary>
public sealed class TextInRowsCustomizationTarget :
    IStaticCustomizationTarget,
    IEquatable<IStaticCustomizationTarget>
{
    private readonly ImmutableHashSet<StructureDimensionKey> _rowKeys;

    public TextInRowsCustomizationTarget(ImmutableHashSet<StructureDimensionKey> rowKeys)
    {
        // A null set is rejected, so the other members never see a null set.
        _rowKeys = rowKeys ?? throw new ArgumentNullException(nameof(rowKeys));
    }
    
    public ImmutableHashSet<StructureDimensionKey> RowKeys => _rowKeys;

    private bool IsSubsetOf(TextInRowsCustomizationTarget target)
    {
        // Rows {R1, R2} are contained in {R1, R2, R3} but not in {R1}; an empty row set is
        // contained in every row target.
        return _rowKeys.IsSubsetOf(target._rowKeys);
    }

    internal bool ContainsRow(StructureDimensionKey key)
    {
        return _rowKeys.Contains(key);
    }
    
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;
        if (other is not TextInRowsCustomizationTarget target) return false;
        // Compares set contents, so separately built sets with the same keys are equal.
        return RowKeys.SetEquals(target.RowKeys);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        if (obj is not IStaticCustomizationTarget o) return false;
        return Equals(o);
    }

    public override int GetHashCode()
    {
        var hash = 0;
        // The order-free XOR keeps the hash consistent with SetEquals; an empty set hashes to 0.
        foreach (var key in RowKeys) hash ^= key.GetHashCode();
        return hash;
    }

    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector([
            new RowsSelector(_rowKeys),
            new DescendantsOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()),
        ]);

    /// <summary>
    /// Row and column targets never contain each other here.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target switch
        {
            TextInAllCellsCustomizationTarget => true,
            TextInRowsCustomizationTarget rowTarget => IsSubsetOf(rowTarget), 
            _ => false,
        };
    }

    public sealed class Serializer : CompositeSerializer<TextInRowsCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The private field is registered as member 0 under its own name.
            this.RegisterMember<ImmutableHashSet<StructureDimensionKey>>(0, nameof(_rowKeys));
        }
    }
}
