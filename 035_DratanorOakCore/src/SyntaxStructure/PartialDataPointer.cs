/*
 * Data pointer that fixes only one key, the row or the column, and takes the other from the
 * resolving context. GetData yields null, so the pointer gives data only after Resolve turns it
 * into a cell pointer or defers to inheritance.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class PartialDataPointer : IDataPointer
{
    public PartialDataPointer(
        DataDimensionKey dataKey,
        DimensionDirection direction)
    {
        DataKey = dataKey;
        Direction = direction;
    }

    public DataDimensionKey DataKey { get; }

    public DimensionDirection Direction { get; }

    private DataPointerConstraint AdjustConstraint(
        DataPointerConstraint constraint)
    {
        // DataKey fills only the side named by Direction, and only when the constraint lacks that
        // key; a key already in the constraint wins.
        return Direction switch
        {
            DimensionDirection.Row =>
                new DataPointerConstraint(
                    columnKey: constraint.ColumnKey,
                    rowKey: constraint.RowKey ?? DataKey),
            DimensionDirection.Column =>
                new DataPointerConstraint(
                    columnKey: constraint.ColumnKey ?? DataKey,
                    rowKey: constraint.RowKey),
            _ => throw new NotSupportedException()
        };
    }

    public Text? GetData(ISyntaxAmbientContext ambientContext)
    {
        return null;
    }

    public IDataPointer Resolve(
        ISyntaxNodePath path,
        DataPointerConstraint constraint)
    {
        constraint = AdjustConstraint(constraint);

        // Example: a Row pointer with key R and a constraint holding column C gives the cell (C,
        // R); without a column key, the adjusted constraint goes to InheritDataPointer.
        if (constraint.ColumnKey is not null)
        {
            if (constraint.RowKey is not null)
            {
                return new SpecificDataPointer(
                    new CellDataKey(
                        columnKey: constraint.ColumnKey.Value,
                        rowKey: constraint.RowKey.Value));
            }
        }

        return InheritDataPointer.Instance.Resolve(path, constraint);
    }
}
