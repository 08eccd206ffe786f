/*
 * Wraps the core workbook collection, turning added, opened and enumerated workbooks into Workbook
 * adapters bound to the same application.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Excel.Augmentation
{
	internal sealed class WorkbookCollection : IWorkbookCollection
	{
		private readonly IApplication _application;
		private readonly global::Dratanor.Excel.IWorkbookCollection _workbookCollection;

		public WorkbookCollection(IApplication application, Dratanor.Excel.IWorkbookCollection workbookCollection)
		{
			_application = application;
			_workbookCollection = workbookCollection;
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public IWorkbook Add()
		{
			var coreWorkbook = _workbookCollection.Add();
			return new Workbook(_application, coreWorkbook);
		}

		public IEnumerator<IWorkbook> GetEnumerator()
		{
			// OfType skips any entry that is not the concrete core Workbook type, and each step
			// makes a new adapter, so two enumerations give distinct objects.
			foreach (var coreWorkbook in _workbookCollection.OfType<global::Dratanor.Excel.Workbook>())
				yield return new Workbook(_application, coreWorkbook);
		}

		public IWorkbook Open(string path, bool updateLinks, bool readOnly)
		{
			var coreWorkbook = _workbookCollection.Open(path, updateLinks, readOnly);
			return new Workbook(_application, coreWorkbook);
		}
	}
}
