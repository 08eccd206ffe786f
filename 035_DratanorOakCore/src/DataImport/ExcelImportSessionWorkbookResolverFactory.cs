/*
 * Creates workbook resolvers for Excel imports, passing each one the same file service and session
 * resolvers.
 */
using Dratanor.Library.Serializable.Storage;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Session;

namespace Dratanor.Oak.Core.DataImport;

public sealed class ExcelImportSessionWorkbookResolverFactory : IExcelImportSessionWorkbookResolverFactory
{
	private readonly IExistingExcelSessionResolver _existingExcelSessionResolver;
	private readonly IFileService _fileService;
	private readonly INewProcessExcelSessionResolver _newProcessExcelSessionResolver;

	public ExcelImportSessionWorkbookResolverFactory(
		IFileService fileService,
		IExistingExcelSessionResolver existingExcelSessionResolver,
		INewProcessExcelSessionResolver newProcessExcelSessionResolver)
	{
		_fileService = fileService;
		_existingExcelSessionResolver = existingExcelSessionResolver;
		_newProcessExcelSessionResolver = newProcessExcelSessionResolver;
	}

	/// <summary>
	/// Each call returns a new resolver with its own session cache and owned Excel process, so
	/// state is never shared between resolvers.
	/// </summary>
	public IExcelImportSessionWorkbookResolver Create()
	{
		return new ExcelImportSessionWorkbookResolver(_fileService, _existingExcelSessionResolver, _newProcessExcelSessionResolver);
	}
}
