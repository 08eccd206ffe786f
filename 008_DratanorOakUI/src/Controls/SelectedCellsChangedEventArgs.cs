/*
 * Carries the cells added to and removed from the selection as two read-only lists. Both
 * constructors reject null lists, and the List overload wraps its arguments with AsReadOnly rather
 * than copying them, so later changes to those lists show through.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dratanor.Oak.UI.Controls
{
    public sealed class SelectedCellsChangedEventArgs : EventArgs
    {
        private readonly IList<DataGridCellInfo> _addedCells;
        private readonly IList<DataGridCellInfo> _removedCells;

        public SelectedCellsChangedEventArgs(List<DataGridCellInfo> addedCells, List<DataGridCellInfo> removedCells)
        {
            if (addedCells == null)
            {
                throw new ArgumentNullException(nameof(addedCells));
            }

            if (removedCells == null)
            {
                throw new ArgumentNullException(nameof(removedCells));
            }

            _addedCells = addedCells.AsReadOnly();
            _removedCells = removedCells.AsReadOnly();
        }

        /// <summary>
        /// Already read-only collections are stored exactly as given.
        /// </summary>
        public SelectedCellsChangedEventArgs(ReadOnlyCollection<DataGridCellInfo> addedCells, ReadOnlyCollection<DataGridCellInfo> removedCells)
        {
            _addedCells = addedCells ?? throw new ArgumentNullException(nameof(addedCells));
            _removedCells = removedCells ?? throw new ArgumentNullException(nameof(removedCells));
        }

        public IList<DataGridCellInfo> AddedCells => _addedCells;

        public IList<DataGridCellInfo> RemovedCells => _removedCells;
    }
}
