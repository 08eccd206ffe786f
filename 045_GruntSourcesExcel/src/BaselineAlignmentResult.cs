using System.Collections.Generic;
using Dratanor.Data.Parsing;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Holds a character map for each cell that has a superscript or subscript character.
    /// </summary>
    public sealed class BaselineAlignmentResult : IBaselineAlignmentResult
    {
        private readonly IReadOnlyDictionary<(int Column, int Row), IBaselineAlignmentCharacterMap> _cells;

        public BaselineAlignmentResult(IReadOnlyDictionary<(int Column, int Row), IBaselineAlignmentCharacterMap> cells)
        {
            _cells = cells;
        }

        public IBaselineAlignmentCharacterMap GetBaselineAlignmentsForCell(int column, int row) =>
            _cells.TryGetValue((column, row), out var map) ? map : null;
    }
}
