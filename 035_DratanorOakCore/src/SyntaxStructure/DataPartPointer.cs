/*
 * Points to a fixed piece of Text. It resolves to itself only when the constraint names neither a
 * column key nor a row key. Any keyed constraint is handed to the shared inheriting pointer.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class DataPartPointer : IDataPointer
{
    public DataPartPointer(Text value)
        => Value = value ?? throw new ArgumentNullException(nameof(value));

    public Text Value { get; }

    public Text GetData(ISyntaxAmbientContext ambientContext)
        => Value;

    public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        if (constraint.ColumnKey is null && constraint.RowKey is null)
            return this;

        return InheritDataPointer.Instance.Resolve(path, constraint);
    }
}
