
/*
 * Exposes a template task created in the loading state through FromLoading.
 */
namespace Dratanor.Oak.UI.Design;

public sealed class TemplatePointerDVM4
{
    public TemplatePointerDVM4()
    {
        Template = NotifyDesignTask.FromLoading<TemplateDVM>();
    }

    public NotifyDesignTask<TemplateDVM> Template { get; }
}
