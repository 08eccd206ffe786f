/*
 * Drives a template gallery: previewing a template, cancelling the preview, inserting a template
 * and adjusting the filter.
 */
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface ITemplateGalleryController
    {
        void CancelPreviewTemplate();
        void InsertTemplate(TemplateVM viewModel);
        void PreviewTemplate(TemplateVM viewModel);
        void UpdateFilter(ITemplateFilterAdjustment adjustment);
    }
}
