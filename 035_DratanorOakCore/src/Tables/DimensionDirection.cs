/*
 * Orientation of a table dimension: a row or a column.
 */
namespace Dratanor.Oak.Core.Tables;

public enum DimensionDirection
{
    Row,
    Column
}
