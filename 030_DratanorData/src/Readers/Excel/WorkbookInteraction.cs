/*
 * Whether a workbook is only read or is also written.
 */
namespace Dratanor.Data.Readers.Excel;

public enum WorkbookInteraction {
  Read,
  ReadWrite
}
