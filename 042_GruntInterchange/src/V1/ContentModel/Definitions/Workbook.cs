namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The data a component shows, as sheets of dense cells.
/// </summary>
public sealed class Workbook
{
    public string? Key { get; set; }

    public IReadOnlyList<Spreadsheet>? Sheets { get; set; }
}
