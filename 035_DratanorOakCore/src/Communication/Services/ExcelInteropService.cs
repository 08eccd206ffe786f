/*
 * Implements the Excel service by delegating to two helpers built in the constructor: a range
 * selector for choosing a range in a file, and a resolver for listing open workbooks. Both helpers
 * share the injected file service.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Dratanor.Data.Excel;
using Dratanor.Data.Primitives;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Excel.Services;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Communication.Services
{
	public sealed class ExcelInteropService : IExcelService
	{
		private readonly IOpenWorkbookResolver _openWorkbookResolver;

		private readonly ExcelInteropRangeSelector _rangeSelector;

		public ExcelInteropService(IFileService fileService, IExcelRangeService rangeService)
		{
			_rangeSelector = new ExcelInteropRangeSelector(fileService, rangeService);
			// The existing-process resolver is built around a fallback resolver parameterized with
			// WorkbookResolutionException.
			_openWorkbookResolver =
				new ExistingProcessWorkbookResolver(new FailWorkbookResolver<WorkbookResolutionException>(), fileService);
		}

		public Task<ImmutableArray<Workbook>> RequestOpenWorkbooks()
		{
			// Resolution runs synchronously on the caller's thread. Task.FromResult only wraps the
			// finished array to fit the asynchronous interface.
			return Task.FromResult(_openWorkbookResolver.GetOpenWorkbooks());
		}

		public async Task<IExcelRange> RequestRangeAsync(IFilePath filePath, IExcelRange rangeHint)
		{
			return await _rangeSelector.SelectRange(filePath, rangeHint);
		}
	}
}
