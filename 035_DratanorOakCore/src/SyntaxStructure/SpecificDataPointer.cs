using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A data pointer that resolves to a <see cref="CellDataKey"/>.
/// </summary>
public sealed class SpecificDataPointer(CellDataKey dataKey) : IDataPointer
{
    public CellDataKey DataKey { get; } = dataKey;

    /// <summary>
    /// Equality and hash both depend only on DataKey, so two pointers to the same cell key are
    /// interchangeable as dictionary keys.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (obj is SpecificDataPointer rhs)
            return DataKey.Equals(rhs.DataKey);
        return false;
    }

    public Text GetData(ISyntaxAmbientContext ambientContext)
    {
        // The context performs the lookup; this pointer holds no cached value, so each call
        // resolves again.
        return ambientContext.ResolveExternalReference<CellDataKey, Text>(DataKey);
    }

    public override int GetHashCode()
    {
        return DataKey.GetHashCode();
    }

    /// <summary>
    ///  Resolve the value of the pointer.
    /// In chained contexts, the value might be based on
    /// positional context.
    /// </summary>
    /// <param name="path">Contains List of IImmutableElement starting with this down to the Root element</param>
    public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        // We do allow the positional data pointer be refined for the final data pointer.
        if (constraint.ColumnKey is null && constraint.RowKey is null)
            return this;

        // Each axis in the constraint overrides its own half of the key; a null axis keeps the
        // current column or row, so a row-only constraint keeps this pointer's column.
        return new SpecificDataPointer(new CellDataKey(columnKey: constraint.ColumnKey ?? DataKey.ColumnKey, rowKey: constraint.RowKey ?? DataKey.RowKey));
    }
}
