/*
 * Brings a workbook to the front for the user. If any running Excel already has the workbook open,
 * that window is activated. Otherwise the workbook is opened in the first running Excel session,
 * or in a newly started visible process when none is found. All session handles are released
 * before returning.
 */
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Services;
using Dratanor.Excel.Augmentation.Session;
using Dratanor.Office.Exceptions;
using Dratanor.Data.Readers.Excel;

namespace Dratanor.Oak.Core.DataImport;

public sealed class ExcelWorkbookOpenService : IExcelWorkbookOpenService
{
	private readonly IDispatcherGuard _dispatcher;
	private readonly IExistingExcelSessionResolver _existingExcelSessionResolver;
	private readonly IFileService _fileService;
	private readonly INewProcessExcelSessionResolver _newProcessExcelSessionResolver;
	private readonly IWindowService _windowService;

	public ExcelWorkbookOpenService(
		IFileService fileService,
		IExistingExcelSessionResolver existingExcelSessionResolver,
		INewProcessExcelSessionResolver newProcessExcelSessionResolver,
		IWindowService windowService,
		IDispatcherGuard dispatcher)
	{
		_fileService = fileService;
		_existingExcelSessionResolver = existingExcelSessionResolver;
		_newProcessExcelSessionResolver = newProcessExcelSessionResolver;
		_windowService = windowService;
		_dispatcher = dispatcher;
	}

	private bool IsMatchingWorkbookPath(IWorkbook workbook, WorkbookPath paths)
	{
		var path = workbook.FullName;

		return paths.Matches(path);
	}

	/// <summary>
	/// Falls back to the local path only when the primary path yields nothing. It throws
	/// FileNotFoundException with the primary path if both fail.
	/// </summary>
	private static IWorkbook OpenWorkbook(IApplication application, WorkbookPath workbookPath)
	{
		var workbook = OpenWorkbook(application, workbookPath.PrimaryPath);
		if (workbook is null && workbookPath.LocalPath is not null)
			workbook = OpenWorkbook(application, workbookPath.LocalPath);
		if (workbook is not null)
			return workbook;

		throw new FileNotFoundException("Could not find workbook file", workbookPath.PrimaryPath);
	}

	private static IWorkbook? OpenWorkbook(IApplication application, string path)
	{
		try
		{
			// An empty or null path yields null without calling Excel.
			return string.IsNullOrEmpty(path)
				? null
				: application.Workbooks.Open(path, false, false);
		}
		catch (ResourceNotFoundException)
		{
			return null;
		}
	}

	public void Open(IFilePath filePath)
	{
		var workbookPath = WorkbookPath.FromFilePath(filePath, _fileService);

		var existingSessions = _existingExcelSessionResolver.Resolve().ToImmutableList();
		IOwnedExcelSession? owned = null;

		try
		{
			var activeWorkbook = existingSessions
				.Select(x => x.GetApplication())
				.ExceptNulls()
				.SelectMany(x => x.Workbooks)
				.FirstOrDefault(x => IsMatchingWorkbookPath(x, workbookPath));

			if (activeWorkbook is null)
			{
				// Opens the workbook in the first existing session's application. A new process is
				// started visibly only when there is no existing session, or when the first one
				// has no application.
				var owning = existingSessions.FirstOrDefault()?.GetApplication();
				if (owning is null)
				{
					owned = _newProcessExcelSessionResolver.Resolve(false);
					owning = owned.Application;
				}

				activeWorkbook = OpenWorkbook(owning, workbookPath);
			}

			// TryActivate is reached both for a workbook found already open and for one just
			// opened.
			_windowService.TryActivate(activeWorkbook);
		}
		finally
		{
			foreach (var session in existingSessions)
				session.Dispose();

			owned?.Dispose();
		}
	}
}
