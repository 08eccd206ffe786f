// Stand-in for the Grunt.CalculationEngine formula library, which no registry serves: a cell's
// one-based row and column, and the sheet it lies on when that is not the formula's own sheet.
namespace Grunt.CalculationEngine.Primitives
{
    public readonly struct CellReference : IEquatable<CellReference>
    {
        public CellReference(int row, int column, string sheet = null)
        {
            Row = row;
            Column = column;
            Sheet = sheet;
        }

        public int Column { get; }

        public int Row { get; }

        public string Sheet { get; }

        public bool Equals(CellReference other) => Row == other.Row && Column == other.Column && Sheet == other.Sheet;

        public override bool Equals(object obj) => obj is CellReference other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Row, Column, Sheet);
    }
}
