/*
 * Holds the template being previewed. IsActive is true exactly while a template is set, and the
 * binding added in the constructor re-raises IsActive whenever Template changes. PreviewTemplate
 * rejects null, so the preview is cleared only through CancelPreviewTemplate.
 */
using Dratanor.Library.MVVM;
using System;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplatePreviewPageVM : ViewModelBase, ITemplatePage
    {
        private TemplateVM _template;

        public TemplatePreviewPageVM() => AddBinding(nameof(Template), nameof(IsActive));

        public bool IsActive => _template != null;

        public TemplateVM Template
        {
            get => _template;
            private set => SetAndNotifyPropertyChanged(ref _template, value);
        }

        public void CancelPreviewTemplate() => Template = null;

        public void PreviewTemplate(TemplateVM viewModel) => Template = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
    }
}
