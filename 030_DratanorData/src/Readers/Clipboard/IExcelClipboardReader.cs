/*
 * Asynchronously checks for spreadsheet clipboard content and reads either its data or its
 * address.
 */
using System.Threading.Tasks;

namespace Dratanor.Data.Readers.Clipboard;

public interface IExcelClipboardReader {
  Task<bool> HasExcelDataAsync();
  Task<ExcelClipboardReadResult> ReadAsync();
  Task<ExcelClipboardReadResult> ReadExcelAddressAsync();
}
