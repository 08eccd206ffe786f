/*
 * The base constructor first sets a TemplateDVM; this constructor then replaces it with a
 * TemplateDVM2.
 */
namespace Dratanor.Oak.UI.Design;

public class TemplatePreviewPageDVM2 : TemplatePreviewPageDVM
{
    public TemplatePreviewPageDVM2()
    {
        Template = new TemplateDVM2();
    }
}
