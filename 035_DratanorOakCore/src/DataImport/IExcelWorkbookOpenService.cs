/*
 * Opens a workbook given by a file path, with no result returned.
 */
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.DataImport;

public interface IExcelWorkbookOpenService
{
	void Open(IFilePath filePath);
}
