/*
 * Checks that the active cell wraps at the edges of a column selection.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.TableSelectionSystem;
using Xunit;

namespace Dratanor.Tests.OakCore.Plot;

public sealed class TableSelectionMoveTests
{
    [Fact]
    public void Moving_the_active_cell_wraps_through_a_column_selection()
    {
        ISelectionBounds bounds = new ColumnSelectionBounds(startColumn: 1, endColumn: 2, rowCount: 3);

        var up = bounds.MoveInput(OffsetDirection.Up);
        var right = up.MoveInput(OffsetDirection.Right);

        // Up wraps to Cell(2, 2), and Right from there wraps back to Cell(1, 0), so the moves stay
        // inside the selected block.
        Assert.Equal(new Cell(2, 2), up.Input);
        Assert.Equal(new Cell(1, 0), right.Input);
    }
}
