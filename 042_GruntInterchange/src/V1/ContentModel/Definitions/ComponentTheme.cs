namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Defaults that apply to a whole component.
/// </summary>
public sealed class ComponentTheme
{
    public double? FontSize { get; set; }
}
