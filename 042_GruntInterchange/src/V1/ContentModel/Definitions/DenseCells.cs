namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A grid of cell values by row, with optional number formats and formulas laid out the same way.
/// </summary>
public sealed class DenseCells
{
    public IReadOnlyList<IReadOnlyList<CellValue>>? Values { get; set; }

    public IReadOnlyList<IReadOnlyList<string?>>? NumberFormats { get; set; }

    public FormulaMode? FormulaMode { get; set; }

    public IReadOnlyList<IReadOnlyList<string?>>? Formulas { get; set; }
}
