/*
 * Clears every cell that the structured data reports as edited and returns the result as plain
 * tabular data; edit flags are read from the original, so earlier clears do not change which later
 * cells are checked.
 */
namespace Dratanor.Data.Infrastructure.Tabular;

public static class StructuredTabularDataExtensions
{
    public static ITabularData ClearOverridenCells(this IStructuredTabluarData structuredTabluar)
    {
        ITabularData result = structuredTabluar;
        for (int r = 0; r < structuredTabluar.RowCount; r++)
        {
            for (int c = 0; c < structuredTabluar.ColumnCount; c++)
            {
                if(structuredTabluar.IsCellEdited(r,c))
                    result = result.ClearCell(r, c);
            }
        }

        return result;
    }
}
