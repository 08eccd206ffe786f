// Stand-in for the Grunt.CalculationEngine formula library, which no registry serves: which parts of
// a reference are fixed ($ in A1 notation, a plain number in R1C1 notation) and which are relative.
namespace Grunt.CalculationEngine.Parser.Expressions
{
    [Flags]
    public enum CellReferenceType
    {
        Relative = 0,
        Default = Relative,
        FixedRows = 1,
        FixedColumns = 2,
        Fixed = FixedRows | FixedColumns,
    }
}
