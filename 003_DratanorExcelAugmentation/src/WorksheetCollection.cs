/*
 * Adapts the core worksheet collection, converting zero-based indexes to the core's one-based ones
 * and wrapping each sheet in a new Worksheet.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Excel.Augmentation
{
	internal sealed class WorksheetCollection : IWorksheetCollection
	{
		private readonly IApplication _application;
		private readonly global::Dratanor.Excel.IWorksheetCollection _worksheetCollection;

		public WorksheetCollection(IApplication application, global::Dratanor.Excel.IWorksheetCollection worksheetCollection)
		{
			_application = application;
			_worksheetCollection = worksheetCollection;
		}

		public int Count => _worksheetCollection.Count;
		/// <summary>
		/// Shifts to one-based, so this[0] reads core item 1.
		/// </summary>
		public IWorksheet this[int i] => new Worksheet(_application, this._worksheetCollection[i + 1]);

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public IWorksheet Add()
		{
			var worksheet = _worksheetCollection.Add();
			return new Worksheet(_application, worksheet);
		}

		/// <summary>
		/// Count comes unfiltered from the core while enumeration keeps only the concrete core
		/// Worksheet type, so the two can differ.
		/// </summary>
		public IEnumerator<IWorksheet> GetEnumerator()
		{
			foreach (var coreWorksheet in _worksheetCollection.OfType<global::Dratanor.Excel.Worksheet>())
				yield return new Worksheet(_application, coreWorksheet);
		}
	}
}
