/*
 * Keeps the workbook wrappers for one Excel application and raises Inserted and Removed as Excel
 * reports workbooks opening and closing. The list starts from the workbooks open at construction.
 * It is an immutable array that each change replaces, so enumerators and callers holding an older
 * array keep a stable snapshot. The event handler calls the On methods on the dispatcher. Lookups
 * match COM workbooks by reference identity or wrappers by full name. A failed lookup of the
 * active workbook throws a ResolutionException enriched with window state.
 */
namespace Dratanor.Excel
{
    using Dratanor.Events;
    using Dratanor.Library;
    using Dratanor.Library.Events.EventArguments;
    using Dratanor.Library.InteropServices;
    using Dratanor.Office;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Microsoft.CSharp.RuntimeBinder;

    internal sealed class WorkbookCollection : IWorkbookCollection
    {
        private readonly Microsoft.Office.Interop.Excel.Application _com_application;
        private readonly DispatcherGuard _dispatcherGuard;
        private EventSource<IWorkbookCollection, DataEventArgs<IWorkbook>> _inserted;
        private EventSource<IWorkbookCollection, DataEventArgs<IWorkbook>> _removed;
        /// <summary>
        /// Replaced, never mutated: Add and RemoveAt return new arrays, so a reader that copied the
        /// field sees no later change.
        /// </summary>
        private ImmutableArray<Workbook> _workbooks = ImmutableArray<Workbook>.Empty;
        [Obsolete("This should be moved to the individual workbooks")]
        private EventSource<IWorkbookCollection, WorkbookSavedEventArgs> _workbookSaved;
        public WorkbookCollection(
            Microsoft.Office.Interop.Excel.Application com_application,
            DispatcherGuard dispatcherGuard)
        {
            _com_application = com_application ?? throw new ArgumentNullException(nameof(com_application));
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));

            // The Application constructor builds this collection before its event handler, so
            // initial workbooks load without raising Inserted.
            SynchronizeInitialWorkbooks();
        }

        public int Count => _workbooks.Length;
        internal ImmutableArray<Workbook> Workbooks => _workbooks;
        public IEvent<IWorkbookCollection, DataEventArgs<IWorkbook>> Inserted => _inserted.Get();

        public IEvent<IWorkbookCollection, DataEventArgs<IWorkbook>> Removed => _removed.Get();

        [Obsolete("This should be moved to the individual workbooks")]
        public IEvent<IWorkbookCollection, WorkbookSavedEventArgs> WorkbookSaved => _workbookSaved.Get();

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }


        [Obsolete("Temporarily used to augment exception messages to enable better debugging")]
        private Exception GetAugmentedException(string message)
        {
            // These defaults remain when any COM call below throws, since the catch discards the
            // error.
            var activeWindowState = "<not found>";
            var activeWindowParentState = "<not found>";
            try
            {
                var activeWindow = _com_application.ActiveWindow;
                try
                {
                    // With no active window this becomes <null>, and reading Parent then throws,
                    // so the parent state stays <not found>.
                    activeWindowState = (activeWindow == null) ? "<null>" : "exists";
                    Microsoft.Office.Interop.Excel.Workbook parentOfActiveWindow = activeWindow.Parent;
                    try
                    {
                        activeWindowParentState = (parentOfActiveWindow == null) ? "<null>" : parentOfActiveWindow.Name;
                    }
                    finally
                    {
                        parentOfActiveWindow.IfComObjectThenRelease();
                    }
                }
                finally
                {
                    activeWindow.IfComObjectThenRelease();
                }
            }
            catch
            {
                // discard error and use defaults "<not found>";
            }

            // Example: message "Failed to get active workbook" with two wrappers and a window on
            // Book1 gives "... Workbook count: [2]. ActiveWindow = [exists]. ActiveWindow.Parent =
            // [Book1]".
            return new ResolutionException($"{message}. Workbook count: [{_workbooks.Length}]. ActiveWindow = [{activeWindowState}]. ActiveWindow.Parent = [{activeWindowParentState}]");
        }

        /// <summary>
        /// Linear scan by reference identity; -1 when no wrapper holds this exact COM object.
        /// </summary>
        private static int IndexOf(ImmutableArray<Workbook> workbooks, Microsoft.Office.Interop.Excel.Workbook com_workbook)
        {
            for (var index = 0; index < workbooks.Length; index++)
            {
                var workbook = workbooks[index];
                if (workbook.IsComEquivalent(com_workbook))
                    return index;
            }

            return -1;
        }

        private Microsoft.Office.Interop.Excel.Workbook[] SynchronizeGetComWorkbooks()
        {
            Microsoft.Office.Interop.Excel.Workbook[] list = null;

            var com_books = _com_application.Workbooks;
            try
            {
                var count = com_books.Count;
                list = new Microsoft.Office.Interop.Excel.Workbook[count];
                for (var index = 0; index < count; index++)
                {
                    // Excel collections are one-based, so array position 0 takes item 1.
                    list[index] = com_books[index + 1];
                }

                return list;
            }
            catch
            {
                // On a failure partway, the entries of the array are released before the error is
                // rethrown.
                if (list != null)
                {
                    for (int index = 0; index < list.Length; index++)
                        list[index].IfComObjectThenRelease();
                }

                throw;
            }
            finally
            {
                // The Workbooks collection object itself is released whether or not enumeration
                // succeeded.
                com_books.IfComObjectThenRelease();
            }
        }

        private void SynchronizeInitialWorkbooks()
        {
            var array = SynchronizeGetComWorkbooks();
            for (var index = 0; index < array.Length; index++)
            {
                var com_workbook = array[index];

                Workbook workbook;
                try
                {
                    workbook = new Workbook(com_workbook, _dispatcherGuard);
                }
                catch
                {
                    workbook = null;
                    com_workbook.IfComObjectThenRelease();
                }

                if (workbook != null)
                    _workbooks = _workbooks.Add(workbook);
            }
        }

        public void Dispose()
        {
            // Releases each wrapper's COM reference but leaves the array in place.
            foreach (var workbook in _workbooks)
            {
                workbook.Dispose();
            }
        }

        public Workbook GetActiveWorkbook()
        {
            var com_workbook = _com_application.ActiveWorkbook;
            // Null when Excel has no active workbook.
            if (com_workbook == null)
                throw GetAugmentedException("No workbook is currently active");

            try
            {
                foreach (var workbook in _workbooks)
                {
                    // Returns the tracked wrapper; the reference from ActiveWorkbook is still
                    // released by the finally, since the wrapper holds its own.
                    if (workbook.IsComEquivalent(com_workbook))
                        return workbook;
                }

                // Excel's active workbook is not among the tracked wrappers.
                throw GetAugmentedException("Failed to get active workbook");
            }
            finally
            {
                com_workbook.IfComObjectThenRelease();
            }
        }

        /// <summary>
        /// Enumerates the array as it is now; workbooks added or removed afterwards do not change
        /// this enumeration.
        /// </summary>
        public IEnumerator<IWorkbook> GetEnumerator() => new Enumerator(ImmutableArray<IWorkbook>.CastUp(_workbooks));

        internal bool OnWorkbookAddedFromExcel(Microsoft.Office.Interop.Excel.Workbook com_workbook, out Workbook workbook)
        {
            if (com_workbook == null) throw new ArgumentNullException(nameof(com_workbook));
            _dispatcherGuard.CheckDispatcher();

            // There is no check for an existing entry, so reporting the same workbook twice yields
            // two wrappers.
            workbook = new Workbook(com_workbook, _dispatcherGuard);
            _workbooks = _workbooks.Add(workbook);
            // Raised after the array is replaced, so handlers already see the new Count.
            _inserted.Raise(this, new DataEventArgs<IWorkbook>(workbook));
            // Always true: the wrapper now owns the reference, which tells the caller not to
            // release it.
            return true;
        }

        internal Workbook OnWorkbookClosedFromExcel(Microsoft.Office.Interop.Excel.Workbook com_workbook)
        {
            if (com_workbook == null) throw new ArgumentNullException(nameof(com_workbook));
            _dispatcherGuard.CheckDispatcher();

            // Read once so the index and the removal apply to the same array.
            var workbooks = _workbooks;
            var index = IndexOf(workbooks, com_workbook);
            // Not tracked: nothing changes and no event is raised.
            if (index == -1)
                return null;

            var workbook = workbooks[index];
            _workbooks = workbooks.RemoveAt(index);
            // The wrapper is returned undisposed; the caller is responsible for disposing it.
            _removed.Raise(this, new DataEventArgs<IWorkbook>(workbook));
            return workbook;
        }

        [Obsolete("This should be moved to the individual workbooks")]
        internal void OnWorkbookSave(string lastSaveName, string newSaveName)
        {
            // lastSaveName is null when no before-save name was recorded for this save.
            _workbookSaved.Raise(this, new WorkbookSavedEventArgs(lastSaveName, newSaveName));
        }

        internal bool TryGetWorkbook(string fullName, out Workbook workbook)
        {
            if (fullName == null) throw new ArgumentNullException(nameof(fullName));
            _dispatcherGuard.CheckDispatcher();

            foreach (var item in _workbooks)
            {
                // Exact ordinal comparison where the first match wins; each FullName read passes
                // the dispatcher check and makes a COM call.
                if (item.FullName == fullName)
                {
                    workbook = item;
                    return true;
                }
            }

            workbook = null;
            return false;
        }
    }

    /// <summary>
    /// Struct enumerator over a snapshot array. _index is 0 before the first MoveNext, then one
    /// past the current position, and Length + 1 once enumeration ends. With two items, MoveNext
    /// yields item 0 (index 1), then item 1 (index 2), then returns false and sets index to 3.
    /// </summary>
    public struct Enumerator : IEnumerator<IWorkbook>
    {
        private readonly ImmutableArray<IWorkbook> _source;
        private IWorkbook _current;
        private int _index;

        internal Enumerator(
            ImmutableArray<IWorkbook> source)
        {
            _source = source;

            _index = 0;
            _current = null;
        }

        /// <summary>
        /// The non-generic Current throws before the first MoveNext and after the end, whereas the
        /// generic Current returns null there.
        /// </summary>
        object IEnumerator.Current
            => (_index == 0 || _index == _source.Length + 1) ? throw new InvalidOperationException("Current was out of bounds") : (object)this.Current;

        public IWorkbook Current => _current;

        private bool MoveNextRare()
        {
            // Marking the end with Length + 1 keeps later MoveNext calls returning false.
            _index = _source.Length + 1;
            _current = null;
            return false;
        }

        void IEnumerator.Reset()
        {
            // Back to the before-first state; the snapshot itself is unchanged.
            _index = 0;
            _current = null;
        }

        public void Dispose() { }

        public bool MoveNext()
        {
            var localSource = _source;

            // The unsigned cast folds a negative check into the upper bound test.
            if ((uint)_index < (uint)localSource.Length)
            {
                _current = localSource[_index];
                _index++;
                return true;
            }

            return MoveNextRare();
        }
    }
}
