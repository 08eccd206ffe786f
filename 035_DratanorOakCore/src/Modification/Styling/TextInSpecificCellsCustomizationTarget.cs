/*
 * Targets text inside an explicit set of table cells, each named by a CellStructureKey that
 * carries a row key and a column key. Equality is set equality with an order-free XOR hash, and
 * GetSelector requires a node to lie in one of the cells and below a text flow node. IsSubsetOf is
 * the richest of the cell-text targets. It is contained in the all-cells target, in a cell target
 * holding all its cells, and in a column or row target that covers every cell's column or row,
 * which it checks through their internal Contains methods.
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
/// Customization target for all text in a set of specified table cells.
/// </summary>
public sealed class TextInSpecificCellsCustomizationTarget :
    IStaticCustomizationTarget,
    IEquatable<IStaticCustomizationTarget>
{
    private readonly ImmutableHashSet<CellStructureKey> _cellKeys;

    public TextInSpecificCellsCustomizationTarget(ImmutableHashSet<CellStructureKey> cellKeys)
    {
        // A null set is rejected, so the subset loops and the selector can enumerate the keys
        // directly.
        _cellKeys = cellKeys ?? throw new ArgumentNullException(nameof(cellKeys));
    }
    
    public ImmutableHashSet<CellStructureKey> CellKeys => _cellKeys;

    private bool IsSubsetOf(TextInColumnsCustomizationTarget target)
    {
        // Each cell's column must be among the target's columns: cells (R1, A) and (R2, A) fit
        // columns {A}, but adding (R1, B) makes the result false. With no cells the loop does
        // nothing and the result is true.
        foreach (var key in _cellKeys)
        {
            if (!target.ContainsColumn(key.ColumnKey)) return false;
        }
        return true;
    }

    private bool IsSubsetOf(TextInRowsCustomizationTarget target)
    {
        // The same test on row keys; only the row matters, so (R1, A) fits rows {R1} whatever its
        // column.
        foreach (var key in _cellKeys)
        {
            if (!target.ContainsRow(key.RowKey)) return false;
        }
        return true;
    }

    private bool IsSubsetOf(TextInSpecificCellsCustomizationTarget target)
    {
        // Plain set inclusion over whole cell keys, so both row and column must match.
        return _cellKeys.IsSubsetOf(target._cellKeys);
    }
    
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;
        if (other is not TextInSpecificCellsCustomizationTarget target) return false;
        // Compares set contents, so separately built sets with the same cells are equal.
        return CellKeys.SetEquals(target.CellKeys);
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
        foreach (var key in CellKeys) hash ^= key.GetHashCode();
        return hash;
    }

    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector([
            new SpecificCellsSelector(_cellKeys),
            new DescendantsOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()),
        ]);

    /// <summary>
    /// Each arm names a distinct sealed class, so at most one arm matches and the order of arms
    /// does not change the result; the matched arm picks the private overload for that target's
    /// class.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            TextInAllCellsCustomizationTarget => true,
            TextInSpecificCellsCustomizationTarget cellTarget => IsSubsetOf(cellTarget),
            TextInColumnsCustomizationTarget columnTarget => IsSubsetOf(columnTarget), 
            TextInRowsCustomizationTarget rowTarget => IsSubsetOf(rowTarget), 
            _ => false,
        };

    public sealed class Serializer : CompositeSerializer<TextInSpecificCellsCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            this.RegisterMember<ImmutableHashSet<CellStructureKey>>(0, nameof(_cellKeys));
        }
    }
}
