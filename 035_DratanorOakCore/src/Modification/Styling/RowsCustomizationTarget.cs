/*
 * Targets customizations at the cells of a set of rows. GetSelector joins a cell-annotation
 * selector and a rows selector under AllSelector. IsSubsetOf compares coverage with other kinds of
 * target. Equality treats the non-null key set as an unordered set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class RowsCustomizationTarget : IStaticCustomizationTarget,
    IEquatable<IStaticCustomizationTarget>
{
    private readonly ImmutableHashSet<StructureDimensionKey> _rowKeys;

    public RowsCustomizationTarget(
        ImmutableHashSet<StructureDimensionKey> rowKeys)
    {
        this._rowKeys = rowKeys ?? throw new ArgumentNullException(nameof(rowKeys));
    }

    public ImmutableHashSet<StructureDimensionKey> RowKeys
    {
        get { return _rowKeys; }
    }

    /// <summary>
    /// Compares by row-set inclusion, so a target with no row keys is a subset of every rows
    /// target.
    /// </summary>
    bool IsSubsetOf(RowsCustomizationTarget target)
    {
        return _rowKeys.IsSubsetOf(target._rowKeys);
    }

    /// <summary>
    /// Lets SpecificCellsCustomizationTarget test each cell's row against this set.
    /// </summary>
    internal bool ContainsRow(StructureDimensionKey key) => _rowKeys.Contains(key);

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other is null) return false;
        if (other is not RowsCustomizationTarget otherTarget) return false;

        // SetEquals ignores order, so two targets built from the same keys in any order are equal.
        return RowKeys.SetEquals(otherTarget.RowKeys);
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
        // XOR does not depend on order, which matches the set comparison in Equals. An empty set
        // hashes to 0, and key hashes 5 and 3 give 6.
        foreach (var key in RowKeys)
        {
            hash ^= EqualityComparer<StructureDimensionKey>.Default.GetHashCode(key);
        }

        return hash;
    }

    public ISyntaxNodeSelector GetSelector()
    => new AllSelector(
        new AnnotationTypeSelector<CellSyntaxAnnotation>(),
        new RowsSelector(_rowKeys));

    /// <summary>
    /// An all-cells target covers every row, and another rows target is checked by key inclusion.
    /// Any other kind, such as a columns or specific-cells target, yields false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllCellsCustomizationTarget => true,
        RowsCustomizationTarget targets => IsSubsetOf(targets),
        _ => false
    };

    public sealed class Serializer : CompositeSerializer<RowsCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableHashSet<StructureDimensionKey>>(0, nameof(_rowKeys));
        }
    }
}
