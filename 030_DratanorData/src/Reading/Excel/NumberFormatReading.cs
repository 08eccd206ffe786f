/*
 * How far number formats are read: none, best effort or complete.
 */
namespace Dratanor.Data.Reading.Excel;

public enum NumberFormatReading {
  None,
  BestEffort,
  Complete
}
