/*
 * Chooses whether alternation applies by rows (0), columns (1) or individual cells (2).
 */
namespace Dratanor.Oak.Core
{
    public enum AlternationMode
    {
        Rows = 0,
        Cols = 1,
        Cells = 2,
    }
}
