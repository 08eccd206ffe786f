/*
 * Lets the user pick a range in an already open workbook through Excel's own range input box,
 * pre-selecting a hinted range when it can be found. SelectRange rents the workbook and has the
 * range service turn the hint into a sheet and address. It then brings the workbook's first window
 * forward, selects that address, and shows the box prefilled with its reference. The chosen Range
 * is parsed back into an IExcelRange by the same service, COM objects are released in finally
 * blocks, and the workbook is returned to the resolver.
 */
using System;
using System.Threading.Tasks;
using Logger = Dratanor.Logging.Logger;
using Dratanor.Office.InteropServices;
using Dratanor.Library.Serializable.Storage;
using Microsoft.Office.Interop.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Foundation;
using Dratanor.Foundation.Extensions;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.ManagedWin32;
using Dratanor.Data.Excel;
using XlReferenceStyle = Dratanor.Data.Primitives.Excel.XlReferenceStyle;

namespace Dratanor.Excel.Services
{
	using Name = Microsoft.Office.Interop.Excel.Name;
	using Range = Microsoft.Office.Interop.Excel.Range;
	using Application = Microsoft.Office.Interop.Excel.Application;
	using Window = Microsoft.Office.Interop.Excel.Window;
	using Windows = Microsoft.Office.Interop.Excel.Windows;
	using Workbook = Microsoft.Office.Interop.Excel.Workbook;
	using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

	public sealed class ExcelInteropRangeSelector
	{
		private readonly IFileService _fileService;
		private readonly IExcelRangeService _excelRangeService;
		private readonly WorkbookResolver _workbookResolver;

		public ExcelInteropRangeSelector(IFileService fileService, IExcelRangeService excelRangeService)
		{
			_fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
			_excelRangeService = excelRangeService ?? throw new ArgumentNullException(nameof(excelRangeService));

			// SelectRange catches WorkbookResolutionException from Rent and reports it as
			// WorkbookNotOpenException.
			_workbookResolver = new ExistingProcessWorkbookResolver(new FailWorkbookResolver<WorkbookResolutionException>(), fileService);
		}

		private static XlReferenceStyle GetReferenceStyle(Application com_application)
		{
			// Casts Excel's reference style to the local enum by numeric value; the result decides
			// how the prefill text is written.
			return (XlReferenceStyle)com_application.ReferenceStyle;
		}
		
		private Maybe<SpecificExcelRange> ResolveSpecificRange(IExcelRange rangeHint, IRentedWorkbook rentedWorkbook)
		{
			try
			{
				// A named hint whose name can't be resolved yields Empty rather than failing, so
				// the box still opens, only without a prefill.
				return _excelRangeService.ResolveAddress(rentedWorkbook, rangeHint);
			}
			catch(InvalidNamedRangeException)
			{
				return Maybe<SpecificExcelRange>.Empty;
			}
		}
		
		private void SelectRange(Worksheet com_worksheet, Data.Primitives.Excel.Range currentRange)
		{
			Range com_cells = null;
			Range com_range = null;
			Range com_range2 = null;
			Range range = null;
			try
			{
				com_cells = com_worksheet.Cells;
				// Cells is indexed 1-based as [row, column]; the two corner cells span the
				// rectangle, and activating the top-left one after Select makes it the active cell
				// inside the selection.
				com_range = com_cells[currentRange.Rows.Start, currentRange.Columns.Start];
				com_range2 = com_cells[currentRange.Rows.End, currentRange.Columns.End];
				range = com_worksheet.Range[com_range, com_range2];
				range.Select();
				com_range.Activate();
			}
			finally
			{
				Marshal.IfComObjectThenRelease(range);
				Marshal.IfComObjectThenRelease(com_range);
				Marshal.IfComObjectThenRelease(com_range2);
				Marshal.IfComObjectThenRelease(com_cells);
			}
		}

		private bool TryActivateRange(IRentedWorkbook rentedWorkbook, Maybe<SpecificExcelRange> rangeCandidate)
		{
			var com_workbook = rentedWorkbook.UnwrapUnsafe();
			Windows com_windows = null;
			Window com_window = null;
			Worksheet com_worksheet = null;
			Range range = null;
			try
			{
				com_windows = com_workbook.Windows;
				// A workbook with no windows cannot be shown, so this throws before any
				// activation.
				if(com_windows.Count == 0)
				{
					throw new InvalidOperationException();
				}

				com_window = com_windows[1];
				// The window is brought to the front even when there is no candidate range, so the
				// input box appears over this workbook.
				Win32.ActivateWindow(new IntPtr(com_window.Hwnd));

				if(!rangeCandidate.HasValue)
				{
					return false;
				}

				var candidate = rangeCandidate.Value;
				var worksheetResult = TryGetWorksheetUnsafe(com_workbook, candidate.Worksheet, out com_worksheet);

				if(worksheetResult)
				{
					// Excel's Range.Select fails unless its sheet is active, hence activating the
					// sheet first.
					com_worksheet.Activate();
					SelectRange(com_worksheet, candidate.Range);
				}

				return worksheetResult;
			}
			finally
			{
				Marshal.IfComObjectThenRelease(range);
				Marshal.IfComObjectThenRelease(com_worksheet);
				Marshal.IfComObjectThenRelease(com_window);
				Marshal.IfComObjectThenRelease(com_windows);
			}
		}

		/// <summary>
		/// On success the caller owns the returned worksheet and must release it. On failure the
		/// out value is null, as each sheet that did not match was already released here.
		/// </summary>
		private bool TryGetWorksheetUnsafe(Workbook com_workbook, string sheetName, out Worksheet com_worksheet)
		{
			Sheets com_sheets = com_workbook.Worksheets;

			try
			{
				com_worksheet = null;
				var count = com_sheets.Count;
				// Excel's sheet collections are 1-based, so i runs from 1 to Count inclusive;
				// names are compared with exact, case-sensitive string equality.
				for(var i = 1; i <= count; i++)
				{
					com_worksheet = com_sheets[i];

					// Each non-matching sheet is released and the out value cleared before moving
					// on; the flag keeps only the matching sheet alive for the caller.
					var release = true;
					try
					{
						if(com_worksheet.Name == sheetName)
						{
							release = false;
							return true;
						}
					}
					finally
					{
						if(release)
						{
							Marshal.IfComObjectThenRelease(com_worksheet);
							com_worksheet = null;
						}
					}
				}

				return false;
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_sheets);
			}
		}

		public Task<IExcelRange> SelectRange(IFilePath filePath, IExcelRange rangeHint)
		{
			if(filePath == null)
			{
				throw new ArgumentNullException(nameof(filePath));
			}

			if(rangeHint == null)
			{
				throw new ArgumentNullException(nameof(rangeHint));
			}

			IRentedWorkbook rentedWorkbook;
			var workbookPath = WorkbookPath.FromFilePath(filePath, _fileService);
			try
			{
				rentedWorkbook = _workbookResolver.Rent(workbookPath, WorkbookInteraction.Read);
			}
			catch(WorkbookResolutionException)
			{
				throw new WorkbookNotOpenException();
			}


			object input = null;
			Application excelApp = null;
			try
			{
				var rangeCandidate = ResolveSpecificRange(rangeHint, rentedWorkbook);

				var windowActivated = TryActivateRange(rentedWorkbook, rangeCandidate);

				excelApp = rentedWorkbook.UnwrapUnsafe().Application;
				var xlReferenceStyle = GetReferenceStyle(excelApp);

				// Prefill text is given only when a sheet was found and selected; otherwise the
				// box opens empty.
				var refersToRange = windowActivated && rangeCandidate.HasValue
										? rangeCandidate.Value.Range.ToReferenceString(xlReferenceStyle)
										: "";
				// Type 8 makes the box return a Range; cancelling returns a non-Range value, which
				// the check below turns into TaskCanceledException.
				input = excelApp.InputBox("Select a range", "Grunt", refersToRange,
							  Type.Missing, Type.Missing,
							  Type.Missing, Type.Missing,
							  8);
				var comRange = input as Range;
				if(comRange == null)
				{
					throw new TaskCanceledException("No range selected.");
				}

				// The work runs synchronously; the Task is already completed when returned.
				return Task.FromResult(_excelRangeService.ParseRange(comRange));
			}
			finally
			{
				Marshal.IfComObjectThenRelease(input);
				Marshal.IfComObjectThenRelease(excelApp);
				if(rentedWorkbook != null)
				{
					_workbookResolver.Return(rentedWorkbook);
				}
			}
		}
	}
}
