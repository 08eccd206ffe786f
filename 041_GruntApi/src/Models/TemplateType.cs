namespace Grunt.Api.Models;

/// <summary>
/// What a cloud template holds.
/// </summary>
public enum TemplateType
{
    Presentation,
    Slide,
    Object,
    Image,
    Mask,
    LinkedMask,
    Ark,
    SlidePointer,
}
