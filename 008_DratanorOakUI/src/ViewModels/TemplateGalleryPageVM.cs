/*
 * Gallery page view model that starts loading every source from the repository as soon as it is
 * constructed. LoadTask exposes that load's progress and failure to bindings, and Source holds the
 * resulting items.
 */
using System;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplateGalleryPageVM : ViewModelBase, ITemplatePage
    {
        private readonly ITemplateRepository _repository;

        public TemplateGalleryPageVM(ITemplateRepository repository, ITemplateResolverContainer resolverContainer, ITemplatePreviewGeneratorFactory previewGenerator)
        {
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            Source = new TemplateGallerySource(resolverContainer, previewGenerator);
            LoadTask = NotifyTask.Create(Source.Load(repository.Sources));
        }

        public NotifyTask LoadTask { get; }

        public TemplateGallerySource Source { get; }
    }
}
