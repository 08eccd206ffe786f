/*
 * Targets customizations at an explicit set of cells, each keyed by row and column. GetSelector
 * pairs a cell-annotation selector with a selector over those keys. IsSubsetOf decides whether
 * another target covers every listed cell: it checks each cell's column or row against a columns
 * or rows target, or uses set inclusion against another cell set. Equality is unordered set
 * equality with an XOR hash.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SpecificCellsCustomizationTarget : IStaticCustomizationTarget,
    IEquatable<IStaticCustomizationTarget>
{
    private readonly ImmutableHashSet<CellStructureKey> _cellKeys;

    public SpecificCellsCustomizationTarget(
        ImmutableHashSet<CellStructureKey> cellKeys)
    {
        this._cellKeys = cellKeys ?? throw new ArgumentNullException(nameof(cellKeys));
    }

    public ImmutableHashSet<CellStructureKey> CellKeys
    {
        get { return _cellKeys; }
    }

    /// <summary>
    /// Stops at the first cell whose column is missing; an empty cell set passes every check and
    /// returns true.
    /// </summary>
    bool IsSubsetOf(ColumnsCustomizationTarget target)
    {
        foreach (var cell in _cellKeys)
        {
            if (!target.ContainsColumn(cell.ColumnKey))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the same walk as the column check, but by row key: a cell in row r passes only if r is
    /// in the target.
    /// </summary>
    bool IsSubsetOf(RowsCustomizationTarget target)
    {
        foreach (var cell in _cellKeys)
        {
            if (!target.ContainsRow(cell.RowKey))
            {
                return false;
            }
        }

        return true;
    }

    bool IsSubsetOf(SpecificCellsCustomizationTarget target)
    {
        return _cellKeys.IsSubsetOf(target._cellKeys);
    }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other is null) return false;
        // A target of another kind is never equal, even when it would select the same cells.
        if (other is not SpecificCellsCustomizationTarget otherTarget) return false;

        return CellKeys.SetEquals(otherTarget.CellKeys);
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;

        if (obj is null) return false;

        if (obj is not IStaticCustomizationTarget other) return false;

        return Equals(other);
    }

    public override int GetHashCode()
    {
        var hash = 0;
        foreach (var key in CellKeys)
        {
            hash ^= EqualityComparer<CellStructureKey>.Default.GetHashCode(key);
        }

        return hash;
    }

    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector(
            new AnnotationTypeSelector<CellSyntaxAnnotation>(),
            new SpecificCellsSelector(_cellKeys));

    /// <summary>
    /// An all-cells target covers everything. Columns and rows targets are checked cell by cell,
    /// another cell set by inclusion, and any other kind gives false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllCellsCustomizationTarget => true,
        SpecificCellsCustomizationTarget targets => IsSubsetOf(targets),
        ColumnsCustomizationTarget targets => IsSubsetOf(targets),
        RowsCustomizationTarget targets => IsSubsetOf(targets),
        _ => false
    };

    public sealed class Serializer : CompositeSerializer<SpecificCellsCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableHashSet<CellStructureKey>>(0, nameof(_cellKeys));
        }
    }
}
