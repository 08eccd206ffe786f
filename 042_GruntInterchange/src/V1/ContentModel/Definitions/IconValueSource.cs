namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The data column and row a rule reads its value from.
/// </summary>
public sealed class IconValueSource
{
    public int? Column { get; set; }

    public int? Row { get; set; }
}
