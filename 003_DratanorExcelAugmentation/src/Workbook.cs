/*
 * Wraps a core workbook, forwarding properties and calls and wrapping returned sheets in Worksheet
 * adapters that share the same application. The name, window and worksheet collections are built
 * lazily on first access and reused for this instance, while ActiveSheet, Add and GetWorksheet
 * create a fresh Worksheet on each call.
 */
using System;
using Dratanor.Excel;
using Dratanor.Office.Exceptions;

namespace Dratanor.Excel.Augmentation
{
	internal class Workbook : IWorkbook
	{
		private readonly IApplication _application;
		private readonly global::Dratanor.Excel.IWorkbook _coreWorkbook;
		private readonly Lazy<NameCollection> _names;
		private readonly Lazy<WindowCollection> _windows;
		private readonly Lazy<WorksheetCollection> _worksheets;

		public Workbook(IApplication application, global::Dratanor.Excel.IWorkbook coreWorkbook)
		{
			_application = application;
			_coreWorkbook = coreWorkbook;
			_names = new Lazy<NameCollection>(() => new NameCollection(_application, _coreWorkbook.Names));
			_worksheets = new Lazy<WorksheetCollection>(() => new WorksheetCollection(_application, _coreWorkbook.Worksheets));
			_windows = new Lazy<WindowCollection>(() => new WindowCollection(_coreWorkbook.Windows));
		}

		public IWorksheet? ActiveSheet
		{
			get
			{
				var sheet = _coreWorkbook.ActiveSheet;
				return sheet != null ? new Worksheet(_application, sheet) : null;
			}
		}
		public IApplication Application => _application;
		public IObservable<WorkbookBeforeCloseEventArgs> BeforeClose => _coreWorkbook.BeforeClose;
		public string FullName => _coreWorkbook.FullName;
		public INameCollection Names => _names.Value;
		public string Path => _coreWorkbook.Path;
		public bool Saved { get => _coreWorkbook.Saved; set => _coreWorkbook.Saved = value; }
		public IWindowCollection Windows => _windows.Value;
		public IWorksheetCollection Worksheets => _worksheets.Value;

		public IName AddNamedRange(NamedRangeDefinition namedRangeDefinition, IWorksheet worksheet, RangeDefinition refersTo)
		{
			// The cast needs this assembly's concrete Worksheet because GetRangeInternal is
			// internal; any other IWorksheet implementation throws InvalidCastException.
			var rangeInternal = ((Worksheet)worksheet).GetRangeInternal(refersTo);
			return _names.Value.Add(namedRangeDefinition, rangeInternal);
		}

		public IWorksheet Add(string name)
		{
			// Count serves as the index of the last sheet, matching the one-based core indexing
			// that WorksheetCollection also assumes with i + 1; that sheet is the position
			// reference for the new one.
			var count = _coreWorkbook.Worksheets.Count;
			var lastSheet = _coreWorkbook.Worksheets[count];
			var worksheet = _coreWorkbook.Worksheets.Add(lastSheet, 1, SheetType.xlWorksheet);
			// The sheet is added before it is named, so if setting Name throws, the new sheet
			// stays in the workbook.
			worksheet.Name = name;
			return new Worksheet(_application, worksheet);
		}

		public void Close(bool save) => _coreWorkbook.Close(save);

		public IWorksheet? GetWorksheet(string worksheetName)
		{
			try
			{
				var coreWorksheet = _coreWorkbook.Worksheets[worksheetName];
				return new Worksheet(_application, coreWorksheet);
			}
			catch (ResourceNotFoundException)
			{
				// Only a missing sheet maps to null; any other exception from the lookup
				// propagates.
				return null;
			}
		}

		public void SaveAs(string fileName, FileFormat fileFormat) => _coreWorkbook.SaveAs(fileName, fileFormat);
		public void Save() => _coreWorkbook.Save();
	}
}
