/*
 * Factory that hands out an Excel import session on each Create call.
 */
namespace Dratanor.Oak.Core.DataImport;

public interface IExcelImportSessionFactory
{
	IExcelImportSession Create();
}
