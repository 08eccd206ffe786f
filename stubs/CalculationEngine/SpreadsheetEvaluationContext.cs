// Stand-in for the Grunt.CalculationEngine formula library, which no registry serves. Only the area
// that a formula's array result spills over is stood in for; the evaluation itself is not.
using Grunt.CalculationEngine.Primitives;

namespace Grunt.CalculationEngine.Evaluator
{
    public static class SpreadsheetEvaluationContext
    {
        /// <summary>
        /// The cells an array result fills, from the formula's cell (Key) over Rows by Columns.
        /// </summary>
        public sealed class SpillArea
        {
            public SpillArea(CellReference key, int rows, int columns)
            {
                Key = key;
                Rows = rows;
                Columns = columns;
            }

            public int Columns { get; }

            public CellReference Key { get; }

            public int Rows { get; }
        }
    }
}
