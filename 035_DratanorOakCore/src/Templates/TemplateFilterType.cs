/*
 * Flag values for template kinds; All is 15, the union of the four bits 1, 2, 4 and 8.
 */
namespace Dratanor.Oak.Core.Templates;

[Flags]
public enum TemplateFilterType
{
    None = 0,
    Presentation = 1 << 0, //1
    Slide = 1 << 1, //2
    Object = 1 << 2, //4
    Image = 1 << 3, //8
    All = Presentation | Slide | Object | Image
}
