using System;
using System.IO;
using System.Linq;

namespace Dratanor.Data.Readers.Clipboard;

/// <summary>
/// Tells the workbook files that Excel data can be read from apart from the text files that Excel
/// also opens (whose data has no workbook to connect to), by their extension.
/// </summary>
public sealed class ExcelFileTypeValidator : IExcelFileTypeValidator {
  private static readonly string[] TextDataExtensions = { ".csv", ".txt", ".prn" };

  private static readonly string[] ExcelExtensions = { ".xlsx", ".xlsm", ".xlsb", ".xls", ".xltx", ".xltm", ".xlt" };

  public bool IsTextDataFileType(string path) => HasExtension(path, TextDataExtensions);

  public bool IsValidExcelFileType(string path) => HasExtension(path, ExcelExtensions);

  private static bool HasExtension(string path, string[] extensions) =>
    extensions.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase);
}
