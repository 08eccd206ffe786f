/*
 * Preview page model that starts with a default TemplateDVM. Subclasses replace it through the
 * protected setter, and IsActive is always true.
 */
using System.Windows.Input;

namespace Dratanor.Oak.UI.Design;

public class TemplatePreviewPageDVM
{
    public TemplatePreviewPageDVM()
    {
        Template = new TemplateDVM();
    }

    public ICommand CancelCommand { get; }
    public ICommand InsertCommand { get; }

    public bool IsActive => true;

    public TemplateDVM Template { get; protected set; }
}
