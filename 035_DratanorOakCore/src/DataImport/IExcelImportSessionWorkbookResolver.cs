/*
 * Gives a workbook for a file path within a disposable import session, with cancellation support.
 */
using Dratanor.Library.Serializable.Storage;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Oak.Core.DataImport;

public interface IExcelImportSessionWorkbookResolver : IDisposable
{
	IWorkbook Resolve(IFilePath filePath, CancellationToken cancellationToken);
}
