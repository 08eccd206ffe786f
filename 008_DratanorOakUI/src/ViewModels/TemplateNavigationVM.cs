/*
 * Backs the template-source navigation pane: it mirrors the repository's crates as
 * TemplateSourceVM items, exposes search, filter and add-source commands, and raises a change
 * notification for SearchTerm when the search term changes. The constructor wires a DynamicData
 * pipeline that turns each crate into a view model on the given scheduler and binds the results
 * into Sources. DisposeMany disposes an item view model when its crate leaves the list. Both
 * subscriptions and the filter view model sit in one composite, so Dispose tears them down
 * together.
 */
using Dratanor.Oak.Core.Templates;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using DynamicData;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplateNavigationVM : ViewModelBase, IDisposable
    {
        private readonly IAddTemplateSourceFacade _addSourceService;
        private readonly IChangeTemplateSourceHandler _changeHandler;
        private readonly IDisposable _disposables;
        private readonly ITemplateFilterService _filterService;
        private readonly ReadOnlyObservableCollection<TemplateSourceVM> _sources;

        public TemplateNavigationVM(ITemplateRepository repository, IChangeTemplateSourceHandler changeHandler, IAddTemplateSourceFacade addSourceService, ITemplateFilterService filterService, IFilteredTemplateSourceService templateSourceService, IScheduler scheduler)
        {
            _changeHandler = changeHandler;
            _addSourceService = addSourceService;
            _filterService = filterService;

            // Changes are observed on the supplied scheduler before Transform, so each
            // TemplateSourceVM is created and Sources is changed on that scheduler. Bind assigns
            // _sources through the out argument during construction, which is how the readonly
            // field gets its value.
            var sourcesSubscription = repository.Crates.Connect()
                .ObserveOn(scheduler)
                .Transform(CreateViewModel)
                .Bind(out _sources)
                .DisposeMany()
                .Subscribe();

            // SearchTerm has no backing field, so this subscription raises its change notification
            // whenever the filter service emits a search term, including a clear made through
            // CancelSearch.
            var searchSubscription = filterService.SearchTerm.Subscribe(OnSearchChanged);

            AllNavigation = new AllTemplateSourcesVM(_filterService);
            Filters = new TemplateGalleryFilterVM(templateSourceService, filterService, scheduler);
            CancelSearch = new RelayCommand(() => _filterService.ClearSearch());
            // Filters is disposed along with the two subscriptions when this view model is
            // disposed.
            _disposables = new System.Reactive.Disposables.CompositeDisposable
            {
                sourcesSubscription,
                searchSubscription,
                Filters
            };
        }

        public ICommand AddSource => _addSourceService.AddCommand;

        public AllTemplateSourcesVM AllNavigation { get; }

        public ICommand CancelSearch { get; }

        public TemplateGalleryFilterVM Filters { get; }

        public bool IsAddSourceSupported => _addSourceService.IsSupported;

        /// <summary>
        /// The setter hands the value to the filter service instead of storing it. The getter reads
        /// CurrentSearchTerm back, and the view hears of the change through OnSearchChanged.
        /// </summary>
        public string SearchTerm
        {
            get => _filterService.CurrentSearchTerm;
            set => _filterService.Search(value);
        }

        public ReadOnlyObservableCollection<TemplateSourceVM> Sources => _sources;

        private TemplateSourceVM CreateViewModel(ITemplateSourceCrate crate) => new TemplateSourceVM(crate, _filterService, _changeHandler);

        private void OnSearchChanged(string searchTerm) => OnPropertyChanged(nameof(SearchTerm));

        public void Dispose() => _disposables.Dispose();
    }
}
