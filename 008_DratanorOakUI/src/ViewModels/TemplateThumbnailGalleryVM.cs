/*
 * Supplies the sorted list of template thumbnails for the gallery page. The constructor connects
 * to the filtered template stream and observes it on the given scheduler. It maps each template
 * pointer to a TemplateVM, sorts the results with TemplateComparer and binds them to Templates.
 * View models are cached by template key, so a template that leaves the filtered set and later
 * returns gets its earlier view model back.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.Services;
using DynamicData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplateThumbnailGalleryVM : ViewModelBase, ITemplatePage, IDisposable
    {
        private readonly IDisposable _connection;
        private readonly ReadOnlyObservableCollection<TemplateVM> _templates;
        private readonly IViewModelFactory _viewModelFactory;
        /// <summary>
        /// Entries are added here and never removed, so the cache grows to hold every template key
        /// seen during the gallery's life.
        /// </summary>
        private readonly Dictionary<ITemplateKey, TemplateVM> _vmCache = new Dictionary<ITemplateKey, TemplateVM>();

        public TemplateThumbnailGalleryVM(IFilteredTemplateSourceService templateSourceService, IViewModelFactory viewModelFactory, IScheduler scheduler)
        {
            _viewModelFactory = viewModelFactory;

            _connection = templateSourceService.Templates()
                .Connect()
                .ObserveOn(scheduler)
                .Transform(GetOrCreateViewModel)
                .Sort(new TemplateComparer(), SortOptimisations.ComparesImmutableValuesOnly)
                .Bind(out _templates)
                .DisposeMany()
                .Subscribe();
        }

        public ReadOnlyObservableCollection<TemplateVM> Templates => _templates;

        private TemplateVM CreateViewModel(ITemplatePointer templatePointer) => _viewModelFactory.Create<TemplateVM>(vm => vm.Set(templatePointer));

        /// <summary>
        /// A pointer whose key is already cached gets the cached view model even if the pointer
        /// object itself differs. The cached view model therefore keeps the pointer it was first
        /// created with.
        /// </summary>
        private TemplateVM GetOrCreateViewModel(ITemplatePointer templatePointer)
        {
            if (_vmCache.TryGetValue(templatePointer.Key, out var vm))
            {
                return vm;
            }

            vm = CreateViewModel(templatePointer);
            _vmCache.Add(templatePointer.Key, vm);
            return vm;
        }

        public void Dispose() => _connection.Dispose();
    }
}
