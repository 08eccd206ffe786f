/*
 * Keeps the grid selection as an immutable list of rectangular CellRegion values, plus an anchor
 * cell and the index of the current region that holds it. Every change replaces the list and
 * reports to the owner through its region-added, region-removed and anchor-changed callbacks.
 * AddCell and AddRegion append a region and make it current. ExtendSelection reshapes the current
 * region between the anchor and a target cell, RemoveRegion cuts a rectangle out of all regions,
 * and CalculateNextSelectionAnchor steps the anchor through the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.UI.Controls
{
    public sealed class SelectedCellsCollection
    {
        /// <summary>
        /// Never assigned, so it keeps Cell's default value. It marks the absence of an anchor and
        /// is paired with a region index of -1.
        /// </summary>
        private static readonly Cell s_emptySelectionAnchor;
        private readonly ISelectedCellsCollectionOwner _owner;
        private int _currentRegionIndex = -1;
        private ImmutableList<CellRegion> _regions = ImmutableList<CellRegion>.Empty;
        private Cell _selectionAnchor = s_emptySelectionAnchor;

        public SelectedCellsCollection(ISelectedCellsCollectionOwner owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public CellRegion CurrentRegion
        {
            get
            {
                if (_regions.Count == 0)
                {
                    return CellRegion.Empty;
                }

                return _regions[_currentRegionIndex];
            }
        }

        /// <summary>
        /// Tied to the region count, not the anchor value, so any non-empty list counts as having
        /// an anchor.
        /// </summary>
        public bool HasSelectionAnchor => _regions.Count > 0;

        /// <summary>
        /// One region of one cell is SingleCell and one larger region is SingleRange. Two or more
        /// regions are MultiRange whatever their sizes.
        /// </summary>
        public SelectionMode Mode
        {
            get
            {
                var regionCount = _regions.Count;
                if (regionCount == 0)
                {
                    return SelectionMode.None;
                }

                if (regionCount > 1)
                {
                    return SelectionMode.MultiRange;
                }

                var singleRegion = _regions[0];
                return singleRegion.Count == 1
                    ? SelectionMode.SingleCell
                    : SelectionMode.SingleRange;
            }
        }

        public int RegionCount => _regions.Count;

        public Cell SelectionAnchor => _selectionAnchor;

        private void ClearSelectionAnchor(bool sendNotifications)
        {
            _selectionAnchor = s_emptySelectionAnchor;
            _currentRegionIndex = -1;

            if (sendNotifications)
            {
                _owner.OnSelectionAnchorChanged(s_emptySelectionAnchor);
            }
        }

        static SelectedCellsCollection()
        {
        }

        public void AddCell(Cell cell)
        {
            var columnIndex = cell.ColumnIndex;
            var rowIndex = cell.RowIndex;
            const int rowCount = 1;
            const int columnCount = 1;
            AddRegion(rowIndex, columnIndex, rowCount, columnCount, cell);
        }

        public void AddCell(int columnIndex, int rowIndex)
        {
            AddCell(new Cell(columnIndex, rowIndex));
        }

        /// <summary>
        /// Takes row first, while CellRegion is built column first. The new region becomes current
        /// and selectionAnchor must lie inside it. The owner hears of the anchor change before the
        /// added region.
        /// </summary>
        public void AddRegion(int rowIndex, int columnIndex, int rowCount, int columnCount, Cell selectionAnchor)
        {
            var item = new CellRegion(columnIndex, rowIndex, columnCount, rowCount);
            _regions = _regions.Add(item);
            _currentRegionIndex = _regions.Count - 1;
            SetSelectionAnchor(selectionAnchor, _currentRegionIndex);
            _owner.OnSelectedRegionAdded(item);
        }

        /// <summary>
        /// Zero-sized regions do not count, so a list holding only such regions is treated as empty
        /// by IsEmpty, Clear and RemoveRegion.
        /// </summary>
        public bool Any()
        {
            return _regions.Any(r => r.Size > 0);
        }

        /// <summary>
        /// Returns the next anchor and its region index without changing state. With no selection
        /// it gives the empty anchor and -1. With a single cell it steps inside the whole grid
        /// without wrapping, keeping the anchor if the step would leave the grid. Otherwise it
        /// steps inside the current region with wrapping.
        /// </summary>
        public (Cell, int) CalculateNextSelectionAnchor(int columnCount, int rowCount, bool isShiftDown,
            DataGridNavigationKey navigationKey)
        {
            switch (Mode)
            {
                case SelectionMode.None:
                    return (s_emptySelectionAnchor, -1);
                case SelectionMode.SingleCell:
                {
                    var cell = ComputeCell(_selectionAnchor, new CellRegion(0, 0, columnCount, rowCount));
                    return (cell.Item2, 0);
                }
                default:
                    return ComputeNextAnchor();
            }

            (Cell anchor, int regionIndex) ComputeNextAnchor()
            {
                var singleRegionIndex = _currentRegionIndex;
                var singleRegion = _regions[singleRegionIndex];

                var (isValid, cell) = ComputeCell(_selectionAnchor, singleRegion, true);
                if (isValid)
                {
                    return (cell, singleRegionIndex);
                }

                // When the step leaves the current region, the anchor moves to the next region, or
                // to the previous one with Shift, wrapped by Modulo over the region count. With
                // three regions, index 3 becomes 0. Forward moves land on the top-left cell,
                // backward moves on the bottom-right cell.
                var regionIndex = singleRegionIndex + (isShiftDown ? -1 : 1);
                regionIndex = (int)((double)regionIndex).Modulo(_regions.Count);
                var region = _regions[regionIndex];

                return (isShiftDown ? new Cell(region.Right, region.Bottom) : new Cell(region.Left, region.Top),
                    regionIndex);
            }

            (bool, Cell) ComputeCell(Cell current, CellRegion region, bool isCyclingAllowed = false)
            {
                // Tab moves along the row and any other key moves along the column. Example: Tab
                // without Shift, region Left 0, Right 2, Top 0, Bottom 1, current cell column 2,
                // row 0. j becomes 3 and wraps to column 0 on row 1. Without cycling, every wrap
                // fails and returns the current cell.
                if (navigationKey == DataGridNavigationKey.Tab)
                {
                    var columnIndex = current.ColumnIndex;
                    var rowIndex = current.RowIndex;

                    var j = columnIndex + (isShiftDown ? -1 : 1);
                    var k = rowIndex;

                    if (j < region.Left)
                    {
                        j = region.Right;
                        k--;

                        if (!isCyclingAllowed || k < region.Top)
                        {
                            return (false, current);
                        }
                    }
                    else if (j > region.Right)
                    {
                        j = region.Left;
                        k++;

                        if (!isCyclingAllowed || k > region.Bottom)
                        {
                            return (false, current);
                        }
                    }

                    return (true, new Cell(j, k));
                }
                else
                {
                    var columnIndex = current.ColumnIndex;
                    var rowIndex = current.RowIndex;

                    var x = columnIndex;
                    var y = rowIndex + (isShiftDown ? -1 : 1);

                    if (y < region.Top)
                    {
                        y = region.Bottom;
                        x--;

                        if (!isCyclingAllowed || x < region.Left)
                        {
                            return (false, current);
                        }
                    }
                    else if (y > region.Bottom)
                    {
                        y = region.Top;
                        x++;

                        if (!isCyclingAllowed || x > region.Right)
                        {
                            return (false, current);
                        }
                    }

                    return (true, new Cell(x, y));
                }
            }
        }

        /// <summary>
        /// Replaces the current region, which need not be last in the list. The anchor and index
        /// stay as they are. An empty list or an equal region makes this a no-op; otherwise the
        /// owner hears the removal before the addition.
        /// </summary>
        public void ChangeLastRegion(CellRegion newRegion)
        {
            if (_regions.Count == 0)
            {
                return;
            }

            var lastRegionIndex = _currentRegionIndex;
            var oldRegion = _regions[lastRegionIndex];
            if (oldRegion == newRegion)
            {
                return;
            }

            _regions = _regions.SetItem(lastRegionIndex, newRegion);
            _owner.OnSelectedRegionRemoved(oldRegion);
            _owner.OnSelectedRegionAdded(newRegion);
        }

        public void ChangeLastRegion(int rowIndex, int columnIndex, int rowCount, int columnCount)
        {
            ChangeLastRegion(new CellRegion(columnIndex, rowIndex, columnCount, rowCount));
        }

        /// <summary>
        /// The anchor is reset first. With notifications, one region is reported through the
        /// single-region callback, and several regions as the whole previous list in one bulk
        /// callback.
        /// </summary>
        public void Clear(bool sendNotifications = true)
        {
            if (IsEmpty())
            {
                return;
            }

            ClearSelectionAnchor(sendNotifications);

            if (!sendNotifications)
            {
                _regions = _regions.Clear();
                return;
            }

            var count = _regions.Count;
            if (count == 1)
            {
                var item = _regions[0];
                _regions = _regions.Clear();
                _owner.OnSelectedRegionRemoved(item);
            }
            else
            {
                var regions = _regions;
                _regions = _regions.Clear();
                _owner.OnSelectedRegionsRemoved(regions);
            }
        }

        public bool Contains(Cell cell)
        {
            return Contains(cell.RowIndex, cell.ColumnIndex);
        }

        public bool Contains(int rowIndex, int columnIndex)
        {
            if (_regions.Count == 0)
            {
                return false;
            }

            var regionCount = _regions.Count;
            for (var i = 0; i < regionCount; i++)
            {
                if (_regions[i].Contains(columnIndex, rowIndex))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sums region sizes, so a cell covered by two overlapping regions counts twice.
        /// GetSelectedCells collapses such cells through a HashSet instead.
        /// </summary>
        public int Count()
        {
            var total = 0;
            var regionCount = _regions.Count;
            for (var i = 0; i < regionCount; i++)
            {
                total += _regions[i].Size;
            }

            return total;
        }

        /// <summary>
        /// Orders the rows and columns of the anchor and target, then reshapes the current region
        /// to the rectangle between them. Example: anchor column 5, row 2 and target column 3, row
        /// 4 give top 2, left 3, three rows and three columns. The anchor itself stays put.
        /// </summary>
        public void ExtendSelection(Cell cell)
        {
            var selectionAnchor = _selectionAnchor;
            var topRow = selectionAnchor.RowIndex;
            var leftColumn = selectionAnchor.ColumnIndex;
            var bottomRow = cell.RowIndex;
            var rightColumn = cell.ColumnIndex;
            if (topRow > bottomRow)
            {
                var newTop = bottomRow;
                var newBottom = topRow;
                topRow = newTop;
                bottomRow = newBottom;
            }

            if (leftColumn > rightColumn)
            {
                var newLeft = rightColumn;
                var newRight = leftColumn;
                leftColumn = newLeft;
                rightColumn = newRight;
            }

            var rowCount = Math.Abs(bottomRow - topRow) + 1;
            var columnCount = Math.Abs(rightColumn - leftColumn) + 1;
            ChangeLastRegion(topRow, leftColumn, rowCount, columnCount);
        }

        /// <summary>
        /// The list is immutable and later changes replace the field, so callers keep the state at
        /// the time of the call.
        /// </summary>
        public ImmutableList<CellRegion> GetRegions()
        {
            return _regions;
        }

        public IEnumerable<Cell> GetSelectedCells()
        {
            var hashSet = new HashSet<Cell>();

            foreach (var region in _regions)
            {
                foreach (var cell in region)
                {
                    hashSet.Add(cell);
                }
            }

            return hashSet;
        }

        public bool IsEmpty()
        {
            return !Any();
        }

        public void Remove(Cell cell)
        {
            RemoveRegion(cell.RowIndex, cell.ColumnIndex, 1, 1);
        }

        public void RemoveRegion(int rowIndex, int columnIndex, int rowCount, int columnCount)
        {
            if (IsEmpty())
            {
                return;
            }

            var region = new CellRegion(columnIndex, rowIndex, columnCount, rowCount);

            // Where is bound to the list read here, so enumerating it after _regions is replaced
            // still walks the old regions.
            var intersectingRegions = _regions.Where(x => x.Intersects(region));
            var remainingParts = intersectingRegions.SelectMany(x => x.Subtract(region)).ToImmutableList();
            var previousCurrentRegion = CurrentRegion;
            // Except yields distinct values, so equal regions left in the list collapse into one.
            // Surviving regions come first and the cut-out pieces follow.
            _regions = _regions.Except(intersectingRegions).Concat(remainingParts).ToImmutableList();

            // If the anchor was cut away, it moves to the first cell of the first region, or is
            // cleared with a notification when nothing remains. Otherwise the index follows the
            // old current region, or the first region containing the anchor if that one was cut.
            if (HasSelectionAnchor && !Contains(SelectionAnchor))
            {
                if (_regions.Count > 0)
                {
                    SetSelectionAnchor(_regions[0].First(), 0);
                }
                else
                {
                    ClearSelectionAnchor(true);
                }
            }
            else if (HasSelectionAnchor)
            {
                var index = _regions.IndexOf(previousCurrentRegion);
                _currentRegionIndex = index >= 0 ? index : _regions.FindIndex(r => r.Contains(_selectionAnchor));
            }

            // The owner hears every intersecting region as removed, then each remaining piece as
            // added.
            _owner.OnSelectedRegionsRemoved(intersectingRegions.ToImmutableList());

            foreach (var item in remainingParts)
            {
                _owner.OnSelectedRegionAdded(item);
            }
        }

        /// <summary>
        /// Throws before any state change if the index is out of range or the region lacks the
        /// cell. Every successful call notifies the owner, even when the anchor is unchanged.
        /// </summary>
        public void SetSelectionAnchor(Cell selectionAnchor, int regionIndex)
        {
            if (regionIndex < 0 || regionIndex > _regions.Count - 1)
            {
                throw new ArgumentOutOfRangeException(nameof(regionIndex));
            }

            if (!_regions[regionIndex].Contains(selectionAnchor))
            {
                throw new InvalidOperationException("The selection anchor must be contained in the specified region");
            }

            _currentRegionIndex = regionIndex;
            _selectionAnchor = selectionAnchor;
            _owner.OnSelectionAnchorChanged(selectionAnchor);
        }
    }
}
