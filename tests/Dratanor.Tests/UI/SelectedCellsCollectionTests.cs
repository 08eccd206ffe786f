/*
 * Checks that SelectedCellsCollection keeps the region holding the newest cell as CurrentRegion
 * when a cell of another region is removed. It covers this both when the other region is 2 by 2
 * and when it is a single cell. The owner's callbacks are empty because only the collection's own
 * state is asserted.
 */
using System.Collections.Immutable;
using Dratanor.Oak.UI.Controls;
using Xunit;

namespace Dratanor.Tests.UI;

/// <summary>The data grid's cell selection: regions, the anchor and the region that holds it.</summary>
public class SelectedCellsCollectionTests
{
    private sealed class Owner : ISelectedCellsCollectionOwner
    {
        public void OnSelectedRegionAdded(CellRegion region) { }
        public void OnSelectedRegionRemoved(CellRegion region) { }
        public void OnSelectedRegionsRemoved(ImmutableList<CellRegion> regions) { }
        public void OnSelectionAnchorChanged(Cell selectionAnchor) { }
    }

    [Fact]
    public void RemovingACellOfAnotherRegionKeepsTheAnchorsRegionCurrent()
    {
        var cells = new SelectedCellsCollection(new Owner());
        cells.AddRegion(0, 0, 2, 2, new Cell(0, 0));
        // The cell at 5, 5 is added after the region, and its one-cell region must still be
        // current once 0, 0 is removed from the first region.
        cells.AddCell(new Cell(5, 5));

        cells.Remove(new Cell(0, 0));

        Assert.Equal(new CellRegion(5, 5, 1, 1), cells.CurrentRegion);

        cells.Clear();
        cells.AddCell(new Cell(0, 0));
        cells.AddCell(new Cell(5, 5));

        cells.Remove(new Cell(0, 0));

        Assert.Equal(new CellRegion(5, 5, 1, 1), cells.CurrentRegion);
    }
}
