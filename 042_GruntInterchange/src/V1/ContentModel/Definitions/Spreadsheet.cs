namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// One sheet of a workbook.
/// </summary>
public sealed class Spreadsheet
{
    public DenseCells? Cells { get; set; }

    public bool? Editable { get; set; }
}
