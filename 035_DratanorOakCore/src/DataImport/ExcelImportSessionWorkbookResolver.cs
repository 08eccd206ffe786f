/*
 * Finds an open workbook for an import, first among Excel sessions already running and otherwise
 * by opening it in a hidden Excel process that this object starts and owns. The list of existing
 * sessions and the owned session are each created on first use and reused afterwards. Dispose
 * releases both of them. If cancellation arrives while the owned process is still opening the
 * workbook, that process is killed.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Session;
using Dratanor.Office.Exceptions;
using Dratanor.Data.Readers.Excel;

namespace Dratanor.Oak.Core.DataImport;

public sealed class ExcelImportSessionWorkbookResolver : IExcelImportSessionWorkbookResolver, IDisposable
{
	private readonly IExistingExcelSessionResolver _existingExcelSessionResolver;
	private readonly IFileService _fileService;
	private readonly INewProcessExcelSessionResolver _newProcessExcelSessionResolver;
	/// <summary>
	/// Null until first requested, then cached for the lifetime of this resolver.
	/// </summary>
	private ImmutableList<IExcelSession>? _excelSessions;

	/// <summary>
	/// Started lazily with a hidden window, and cleared after it is killed on cancellation.
	/// </summary>
	private IOwnedExcelSession? _ownedSession;

	public ExcelImportSessionWorkbookResolver(
		IFileService fileService,
		IExistingExcelSessionResolver existingExcelSessionResolver,
		INewProcessExcelSessionResolver newProcessExcelSessionResolver)
	{
		_fileService = fileService;
		_existingExcelSessionResolver = existingExcelSessionResolver;
		_newProcessExcelSessionResolver = newProcessExcelSessionResolver;
	}

	private ImmutableList<IExcelSession> GetExistingExcelSessions(CancellationToken cancellationToken)
	{
		if (_excelSessions is not null)
			return _excelSessions;

		cancellationToken.ThrowIfCancellationRequested();

		_excelSessions = _existingExcelSessionResolver.Resolve().ToImmutableList();
		return _excelSessions;
	}

	private IOwnedExcelSession GetOwnedExcelSession(CancellationToken cancellationToken)
	{
		if (_ownedSession is not null)
			return _ownedSession;

		cancellationToken.ThrowIfCancellationRequested();

		// The new process starts hidden.
		_ownedSession = _newProcessExcelSessionResolver.Resolve(startHidden: true);

		return _ownedSession;
	}

	private void KillOwnedExcelSession()
	{
		_ownedSession?.Kill();
		_ownedSession = null;
	}

	private IWorkbook? OpenFromExistingSession(WorkbookPath workbookPath, CancellationToken cancellationToken)
	{
		var excelSessions = GetExistingExcelSessions(cancellationToken);

		cancellationToken.ThrowIfCancellationRequested();

		// Takes the first workbook whose full name matches the path, searching sessions in
		// resolver order. Sessions without an application are skipped, and null is returned when
		// nothing matches.
		return excelSessions.Select(x => x.GetApplication())
			.ExceptNulls()
			.SelectMany(x => x.Workbooks.Where(a => workbookPath.Matches(a.FullName)))
			.FirstOrDefault();
	}

	private IWorkbook OpenFromOwnedSession(WorkbookPath workbookPath, CancellationToken cancellationToken)
	{
		// Read by the cancellation callback and set to false in finally, once the open call
		// returns or throws.
		var openingWorkbook = true;

		try
		{
			var ownedSession = GetOwnedExcelSession(cancellationToken);

			cancellationToken.ThrowIfCancellationRequested();

			// If cancellation fires during the open, the callback waits 500 ms. If the workbook is
			// still opening after that wait, it kills the owned Excel process to abort the blocked
			// open.
			cancellationToken.Register(() =>
			{
				if (openingWorkbook)
				{
					Thread.Sleep(500);

					if (openingWorkbook)
					{
						KillOwnedExcelSession();
					}
				}
			});

			return OpenWorkbook(ownedSession.Application, workbookPath);
		}
		catch
		{
			throw;
		}
		finally
		{
			openingWorkbook = false;
		}
	}

	/// <summary>
	/// Tries the primary path first, then the local path if one exists. It throws
	/// FileNotFoundException naming the primary path when neither opens.
	/// </summary>
	private static IWorkbook OpenWorkbook(IApplication application, WorkbookPath workbookPath)
	{
		var workbook = OpenWorkbook(application, workbookPath.PrimaryPath);
		if (workbook is not null)
			return workbook;

		if (workbookPath.LocalPath is not null)
			workbook = OpenWorkbook(application, workbookPath.LocalPath);
		if (workbook is not null)
			return workbook;

		throw new FileNotFoundException("Could not find workbook file", workbookPath.PrimaryPath);
	}

	/// <summary>
	/// A ResourceNotFoundException from Excel is turned into null so the caller can try the next
	/// path; any other exception propagates.
	/// </summary>
	private static IWorkbook? OpenWorkbook(IApplication application, string path)
	{
		try
		{
			return application.Workbooks.Open(path, false, true);
		}
		catch (ResourceNotFoundException)
		{
			return null;
		}
	}

	/// <summary>
	/// Disposes every cached existing session, then disposes and quits the owned process if one was
	/// started.
	/// </summary>
	public void Dispose()
	{
		if (_excelSessions is not null)
		{
			foreach (var session in _excelSessions)
			{
				session.Dispose();
			}
		}

		_ownedSession?.DisposeAndQuit();
	}

	public IWorkbook Resolve(IFilePath filePath, CancellationToken cancellationToken)
	{
		var workbookPath = WorkbookPath.FromFilePath(filePath, _fileService);

		cancellationToken.ThrowIfCancellationRequested();

		// Workbooks already open in a running Excel are preferred; a process is started only when
		// none matches.
		return OpenFromExistingSession(workbookPath, cancellationToken) ??
			   OpenFromOwnedSession(workbookPath, cancellationToken);
	}
}
