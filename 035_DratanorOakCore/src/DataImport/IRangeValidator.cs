/*
 * Exposes maximum rows, columns and cells for an import range.
 */
namespace Dratanor.Oak.Core.DataImport;

public interface IRangeValidator
{
    int MaxCells { get; }
    int MaxColumns { get; }
    int MaxRows { get; }
}
