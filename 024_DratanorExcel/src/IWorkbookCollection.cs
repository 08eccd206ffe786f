/*
 * Enumerable set of open workbooks with a count and events for inserted, removed and saved
 * workbooks.
 */
using Dratanor.Library.Events.EventArguments;
using System.Collections.Generic;
using Dratanor.Events;

namespace Dratanor.Excel
{
	public interface IWorkbookCollection : IEnumerable<IWorkbook>
	{
		int Count { get; }
		IEvent<IWorkbookCollection, DataEventArgs<IWorkbook>> Inserted { get; }
		IEvent<IWorkbookCollection, DataEventArgs<IWorkbook>> Removed { get; }
		IEvent<IWorkbookCollection, WorkbookSavedEventArgs> WorkbookSaved { get; }
	}
}
