
/*
 * Exposes a template task that is already completed with a new TemplateDVM3 instance.
 */
namespace Dratanor.Oak.UI.Design;

public sealed class TemplatePointerDVM3
{
    public TemplatePointerDVM3()
    {
        TemplateDVM3 t = new TemplateDVM3();

        Template = NotifyDesignTask.FromSuccess(t);
    }

    public NotifyDesignTask<TemplateDVM3> Template { get; }
}
