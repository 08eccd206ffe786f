/*
 * Rectangular cell selection given by minimum and maximum row and column plus an input cell;
 * WithInput returns bounds carrying a different input cell.
 */
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.TableSelectionSystem;

public interface ISelectionBounds
{
    Cell Input { get; }
    int MaxCol { get; }
    int MaxRow { get; }
    int MinCol { get; }
    int MinRow { get; }
    bool Contains(Cell cell);
    [Obsolete("There have to be a better way")]
    bool ContainsEntireColumn(int index, int rowCount);
    [Obsolete("There have to be a better way")]
    bool ContainsEntireRow(int index, int columnCount);
    ISelectionBounds WithInput(Cell input);
}
