// Stand-in for the Grunt.CalculationEngine formula library, which no registry serves: writes a
// reference in R1C1 notation.
using Grunt.CalculationEngine.Parser.Expressions;

namespace Grunt.CalculationEngine.Helpers
{
    public static class AddressTransformer
    {
        /// <summary>
        /// A fixed part is written as its index (R5), a relative part as its offset in brackets (R[2]),
        /// and a zero offset as the bare letter (R), so FormatR1C1(Relative, 2, 0) gives "R[2]C".
        /// </summary>
        public static string FormatR1C1(CellReferenceType type, int row, int column)
        {
            return Format('R', row, type.HasFlag(CellReferenceType.FixedRows)) +
                   Format('C', column, type.HasFlag(CellReferenceType.FixedColumns));
        }

        private static string Format(char letter, int value, bool isFixed)
        {
            if (isFixed)
                return $"{letter}{value}";
            return value == 0 ? letter.ToString() : $"{letter}[{value}]";
        }
    }
}
