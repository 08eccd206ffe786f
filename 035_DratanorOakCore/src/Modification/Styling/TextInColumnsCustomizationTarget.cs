/*
 * Targets text inside a set of table columns, identified by StructureDimensionKey values held in
 * an immutable set. Equality is set equality, the hash is an order-free XOR over the keys, and
 * GetSelector requires a node to lie in one of the columns and below a text flow node. IsSubsetOf
 * places it below the all-cells target and below any column target whose keys include all of its
 * own. TextInSpecificCellsCustomizationTarget uses ContainsColumn for its own subset test.
 */
using System;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Customization target for all text in a set of specified table columns.
/// </summary>
public sealed class TextInColumnsCustomizationTarget :
    IStaticCustomizationTarget,
    IEquatable<IStaticCustomizationTarget>
{
    private readonly ImmutableHashSet<StructureDimensionKey> _columnKeys;

    public TextInColumnsCustomizationTarget(ImmutableHashSet<StructureDimensionKey> columnKeys)
    {
        // A null set is rejected here, so the other members can read the keys without a null
        // check.
        _columnKeys = columnKeys ?? throw new ArgumentNullException(nameof(columnKeys));
    }
    
    public ImmutableHashSet<StructureDimensionKey> ColumnKeys => _columnKeys;

    private bool IsSubsetOf(TextInColumnsCustomizationTarget target)
    {
        // This is set inclusion: {A} is a subset of {A, B}, {A, B} is not a subset of {A}, and an
        // empty set is a subset of any column target.
        return _columnKeys.IsSubsetOf(target._columnKeys);
    }

    internal bool ContainsColumn(StructureDimensionKey key)
    {
        return _columnKeys.Contains(key);
    }
    
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;
        if (other is not TextInColumnsCustomizationTarget target) return false;
        // Compares contents rather than order or set instance, so two separately built sets with
        // the same keys are equal.
        return ColumnKeys.SetEquals(target.ColumnKeys);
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
        // XOR ignores order, so sets that are equal by SetEquals hash alike; an empty set hashes
        // to 0.
        foreach (var key in ColumnKeys) hash ^= key.GetHashCode();
        return hash;
    }

    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector([
            new ColumnsSelector(_columnKeys),
            new DescendantsOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()),
        ]);

    /// <summary>
    /// A column target never counts as a subset of a row or specific-cells target, even when the
    /// covered cells would coincide.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            TextInAllCellsCustomizationTarget => true,
            TextInColumnsCustomizationTarget columnTarget => IsSubsetOf(columnTarget), 
            _ => false,
        };

    public sealed class Serializer : CompositeSerializer<TextInColumnsCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The private field is registered as member 0 under its own name, so renaming the
            // field changes the registered name.
            this.RegisterMember<ImmutableHashSet<StructureDimensionKey>>(0, nameof(_columnKeys));
        }
    }
}
