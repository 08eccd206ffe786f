/*
 * Session contract for a cancellable import of data from an Excel import definition; the session
 * is disposable.
 */
using Dratanor.Data;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.DataImport;

public interface IExcelImportSession : IDisposable
{
	DataImportResult Import(IExcelImportDefinition importDefinition, bool readStructureProperties,
		CancellationToken cancellationToken);
}
