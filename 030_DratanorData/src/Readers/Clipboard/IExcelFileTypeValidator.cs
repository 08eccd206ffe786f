/*
 * Checks a path for a text-data file type or a valid spreadsheet file type.
 */
namespace Dratanor.Data.Readers.Clipboard;

public interface IExcelFileTypeValidator {
  bool IsTextDataFileType(string path);

  bool IsValidExcelFileType(string path);
}
