/*
 * Wraps one batch of Excel imports: construction creates a workbook resolver and, on Windows only,
 * registers an OLE message filter built from the server-busy handler; Dispose releases both.
 * Import checks cancellation before and after resolving the workbook by file path, then delegates
 * reading to the importer.
 */
using System.Runtime.InteropServices;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Office.Augmentation.Threading;

namespace Dratanor.Oak.Core.DataImport;

/// <summary>
/// Must be disposed to release permit for allowing third party tools to excite
/// more actions in Excel.
/// </summary>
public sealed class ExcelImportSession : IExcelImportSession, IDisposable
{
	private readonly IExcelImporter _excelImporter;
	private readonly IExcelImportSessionWorkbookResolver _excelImportSessionWorkbookResolver;

	private readonly IOleMessageFilterFactory _oleMessageFilterFactory;
	private readonly IOleMessageFilter? _oleMessageFilter;
	private readonly IDisposable? _oleMessageFilterRegistrationToken;
	private readonly IOleMessageFilterRegistrator _oleMessageFilterRegistrator;

	public ExcelImportSession(IExcelImporter excelImporter, IExcelImportSessionWorkbookResolverFactory excelImportSessionWorkbookResolverFactory, IOleMessageFilterRegistrator oleMessageFilterRegistrator, IOleMessageFilterFactory oleMessageFilterFactory, IServerBusyHandler serverBusyRetryHandler)
	{
		_excelImporter = excelImporter;
		_oleMessageFilterRegistrator = oleMessageFilterRegistrator;
		_oleMessageFilterFactory = oleMessageFilterFactory;
		_excelImportSessionWorkbookResolver = excelImportSessionWorkbookResolverFactory.Create();

		// Elsewhere the filter and its token stay null, and Dispose's null-conditional call skips
		// them.
		var isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
		if (isWindows)
		{
			_oleMessageFilter = _oleMessageFilterFactory.Create(serverBusyRetryHandler);
			_oleMessageFilterRegistrationToken = _oleMessageFilterRegistrator.Register(_oleMessageFilter);
		}
	}

	/// <inheritdoc/>
	public void Dispose()
	{
		// The session owns this resolver, since it was created from the factory in the
		// constructor.
		_excelImportSessionWorkbookResolver.Dispose();
		_oleMessageFilterRegistrationToken?.Dispose();
	}

	/// <inheritdoc/>
	public DataImportResult Import(IExcelImportDefinition importDefinition, bool readStructureProperties, CancellationToken cancellationToken)
	{
		if (cancellationToken.IsCancellationRequested)
		{
			// Rejects an already cancelled import before any workbook is resolved.
			throw new OperationCanceledException();
		}

		var filePath = importDefinition.Address.Workbook.FilePath;

		var workbook = _excelImportSessionWorkbookResolver.Resolve(filePath, cancellationToken);

		// The token can fire while the workbook is resolved; checking again keeps the import from
		// reading a range afterwards.
		if (cancellationToken.IsCancellationRequested)
		{
			throw new OperationCanceledException();
		}

		// The workbook API gives no column widths or row heights, so the structure stays empty
		// whether or not it was asked for.
		return new DataImportResult(_excelImporter.Import(importDefinition, workbook), StructureProperties.Empty);
	}
}
