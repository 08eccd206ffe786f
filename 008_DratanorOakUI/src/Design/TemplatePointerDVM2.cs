
/*
 * Exposes a template task that is already completed with a new TemplateDVM2 instance.
 */
namespace Dratanor.Oak.UI.Design;

public sealed class TemplatePointerDVM2
{
    public TemplatePointerDVM2()
    {
        TemplateDVM2 t = new TemplateDVM2();

        Template = NotifyDesignTask.FromSuccess(t);
    }

    public NotifyDesignTask<TemplateDVM2> Template { get; }
}
