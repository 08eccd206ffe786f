
/*
 * Holds the dependencies an import session needs and builds a new session from them on each Create
 * call, so each session gets its own workbook resolver and, on Windows, its own message-filter
 * registration.
 */
using Dratanor.Office.Augmentation.Threading;
using Dratanor.Excel.Augmentation.Session;

namespace Dratanor.Oak.Core.DataImport;

public sealed class ExcelImportSessionFactory : IExcelImportSessionFactory
{
	private readonly IExcelImporter _excelImporter;
	private readonly IExcelImportSessionWorkbookResolverFactory _excelImportSessionWorkbookResolverFactory;
	private readonly IOleMessageFilterFactory _oleMessageFilterFactory;
	private readonly IOleMessageFilterRegistrator _oleMessageFilterRegistrator;
	private readonly IServerBusyHandler _serverBusyRetryHandler;

	public ExcelImportSessionFactory(IExcelImporter excelImporter, IExcelImportSessionWorkbookResolverFactory excelImportSessionWorkbookResolverFactory, IOleMessageFilterRegistrator oleMessageFilterRegistrator, IOleMessageFilterFactory oleMessageFilterFactory, IServerBusyHandler serverBusyRetryHandler)
	{
		_excelImporter = excelImporter;
		_excelImportSessionWorkbookResolverFactory = excelImportSessionWorkbookResolverFactory;
		_oleMessageFilterRegistrator = oleMessageFilterRegistrator;
		_oleMessageFilterFactory = oleMessageFilterFactory;
		_serverBusyRetryHandler = serverBusyRetryHandler;
	}

	/// <summary>
	/// The caller owns the returned session and must dispose it to release the resolver and filter
	/// registration; the fetcher does this with a using declaration per drain.
	/// </summary>
	public IExcelImportSession Create()
	{
		return new ExcelImportSession(_excelImporter, _excelImportSessionWorkbookResolverFactory, _oleMessageFilterRegistrator, _oleMessageFilterFactory, _serverBusyRetryHandler);
	}
}
