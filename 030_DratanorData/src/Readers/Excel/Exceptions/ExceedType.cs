/*
 * Which limit a read exceeded: rows, columns or cells.
 */
namespace Dratanor.Data.Readers.Excel.Exceptions;

public enum ExceedType {
  Row,
  Column,
  Cells
}
