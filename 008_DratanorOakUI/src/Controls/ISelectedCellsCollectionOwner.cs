using System.Collections.Immutable;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Is told of every change of a cell selection, so it can update the cells it shows.
    /// </summary>
    public interface ISelectedCellsCollectionOwner
    {
        void OnSelectedRegionAdded(CellRegion region);

        void OnSelectedRegionRemoved(CellRegion region);

        void OnSelectedRegionsRemoved(ImmutableList<CellRegion> regions);

        void OnSelectionAnchorChanged(Cell selectionAnchor);
    }
}
