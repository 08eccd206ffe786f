/*
 * Produces a new workbook resolver, one for each import session.
 */
namespace Dratanor.Oak.Core.DataImport;

public interface IExcelImportSessionWorkbookResolverFactory
{
	IExcelImportSessionWorkbookResolver Create();
}
