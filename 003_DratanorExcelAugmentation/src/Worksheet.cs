/*
 * Wraps a core worksheet, turning zero-based RangeDefinitions into A1 addresses for the core Range
 * call and wrapping the result in Range or Cell adapters. The parent Workbook and name collection
 * are built lazily once per instance; that Workbook is a new adapter over the core Parent, not
 * whichever adapter produced this sheet.
 */
using System;
using System.Reactive.Linq;
using CoreRangeDefinition = Dratanor.Office.RangeDefinition;

namespace Dratanor.Excel.Augmentation
{
	internal sealed class Worksheet : IWorksheet
	{
		private readonly IApplication _application;
		private readonly global::Dratanor.Excel.IWorksheet _coreWorksheet;
		private readonly Lazy<NameCollection> _names;
		private readonly Lazy<Workbook> _workbook;

		public Worksheet(IApplication application, global::Dratanor.Excel.IWorksheet coreWorksheet)
		{
			_application = application;
			_coreWorksheet = coreWorksheet;
			_workbook = new Lazy<Workbook>(() => new Workbook(application, coreWorksheet.Parent));
			_names = new Lazy<NameCollection>(() => new NameCollection(application, _coreWorksheet.Names));
		}

		/// <summary>
		/// Core change notifications carry one-based definitions, shifted to zero-based before
		/// subscribers see them.
		/// </summary>
		public IObservable<RangeDefinition> Change => _coreWorksheet.Change.Select(x => x.ToRangeDefinition());
		public string Name => _coreWorksheet.Name;
		public INameCollection Names => _names.Value;
		public IWorkbook Workbook => _workbook.Value;

		public void Activate() => _coreWorksheet.Activate();

		public IName AddNamedRange(NamedRangeDefinition namedRangeDefinition, RangeDefinition refersTo)
		{
			var rangeInternal = GetRangeInternal(refersTo);
			return _names.Value.Add(namedRangeDefinition, rangeInternal);
		}

		public ICell? GetCell(int columnIndex, int rowIndex)
		{
			// A single cell becomes a one-cell range, so (2, 4) gives the address "C5:C5".
			var rangeDefinition = new RangeDefinition(columnIndex, rowIndex, columnIndex, rowIndex);
			var refersToAddress = rangeDefinition.ToAddress();
			var range = _coreWorksheet.Range(refersToAddress);
			return new Cell(new Range(_application, range));
		}

		/// <summary>
		/// Internal because NameCollection.Add needs the IRangeInternal form; GetRange returns the
		/// same object as IRange.
		/// </summary>
		internal IRangeInternal GetRangeInternal(RangeDefinition rangeDefinition)
		{
			var refersToAddress = rangeDefinition.ToAddress();
			var range = _coreWorksheet.Range(refersToAddress);
			return new Range(_application, range);
		}

		public IRange GetRange(RangeDefinition rangeDefinition) => GetRangeInternal(rangeDefinition);
	}
}
