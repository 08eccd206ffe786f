namespace Grunt.Api.Models;

/// <summary>
/// What a template search matches on.
/// </summary>
public enum TemplateFilterType
{
    None,
    All,
    Presentation,
    Slide,
    Object,
    Image,
    TermsAndContent,
}
