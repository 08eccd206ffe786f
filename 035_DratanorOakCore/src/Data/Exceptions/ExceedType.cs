/*
 * Names the limit that was exceeded: rows, columns or cells.
 */
namespace Dratanor.Oak.Core.Data.Exceptions;

public enum ExceedType
{
    Row,
    Column,
    Cells
}
