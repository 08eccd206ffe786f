namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Data taken from a workbook of the canvas.
/// </summary>
public sealed class WorkbookDataConnection : DataConnection
{
    public string? WorkbookKey { get; set; }
}
