/*
 * Design-time pointer model whose Template is an already-completed task holding a TemplateDVM, so
 * no loading state is shown.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.Design
{
    public sealed class TemplatePointerDVM
    {
        public TemplatePointerDVM()
        {
            var templateVm = new TemplateDVM();
            Template = NotifyDesignTask.FromSuccess(templateVm);
        }

        public NotifyDesignTask<TemplateDVM> Template { get; }
    }
}
