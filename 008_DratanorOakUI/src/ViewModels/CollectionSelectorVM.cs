/*
 * Base view model for a list of selectable items that mirrors a source collection. The constructor
 * wraps the source in a read-only proxy that maps each source item to a view model, and builds an
 * orderer that maps view models back to source items. Reordering through CollectionOrderer then
 * reorders the source itself. With reversed orientation, both the displayed list and the orderer
 * are reversed together, so a move in the view lands at the matching place in the source.
 * Subclasses supply the delete command and the click service.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Library.Collections.Ordering;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.SelectionSystem;
using Dratanor.UI.Collections;
using Dratanor.UI.WpfControls;
using Dratanor.Library.Collections;


namespace Dratanor.Oak.UI.ViewModels
{
    public abstract class CollectionSelectorVM<TSource, TViewModel, TSelectionService> : ViewModelBase 
        where TViewModel : ISelectableVM
        where TSelectionService : ISimpleSelectionManager
    {
        protected readonly IPageObject PageObject;

        protected CollectionSelectorVM(
            TSelectionService selectionService,
            IRichCollection<TSource> source, 
            Func<TSource, TViewModel> sourceToProxy,
            Func<TViewModel, TSource> proxyToSource, 
            ItemOrientation orientation,
            IPageObject pageObject)
        {
            if (selectionService == null) throw new ArgumentNullException(nameof(selectionService));
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (sourceToProxy == null) throw new ArgumentNullException(nameof(sourceToProxy));
            if (pageObject == null) throw new ArgumentNullException(nameof(pageObject));

            PageObject = pageObject;
            SelectionService = selectionService;

            var readOnlySource = source.ToReadOnly();
            var sourceOrderer = source.CreateCollectionOrderer();

            IReadOnlyObservableCollection<TViewModel> proxy = new ProxyCollection<TSource, TViewModel>(readOnlySource, sourceToProxy);
            ICollectionOrderer<TViewModel> proxyOrderer = new ProxyCollectionOrderer<TSource, TViewModel>(sourceOrderer, proxyToSource);

            // Both wrappers must be reversed together; reversing only one would make the displayed
            // index and the reorder index point at different items.
            if (orientation == ItemOrientation.Reversed)
            {
                proxy = new ReversedReadOnlyCollectionDecorator<TViewModel>(proxy);
                proxyOrderer = new ReversedCollectionOrderer<TViewModel>(proxyOrderer);
            }

            CollectionOrderer = proxyOrderer;
            // Wraps the proxy so the list can be bound to WPF controls.
            ItemsSource = new WpfObservableCollection<TViewModel>(proxy);
        }

        public ICollectionOrderer CollectionOrderer { get; }

        public IUICollection<TViewModel> ItemsSource { get; }

        public TSelectionService SelectionService { get; }

        public abstract ICommand DeleteCommand { get; }

        public abstract ManagedListBoxItemClickedService ItemClickedService { get; }
    }
}
