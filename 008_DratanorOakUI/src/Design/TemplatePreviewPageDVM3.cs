/*
 * The base constructor first sets a TemplateDVM; this constructor then replaces it with a
 * TemplateDVM3.
 */
namespace Dratanor.Oak.UI.Design;

public class TemplatePreviewPageDVM3 : TemplatePreviewPageDVM
{
    public TemplatePreviewPageDVM3()
    {
        Template = new TemplateDVM3();
    }
}
