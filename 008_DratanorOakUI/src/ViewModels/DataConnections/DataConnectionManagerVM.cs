using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    /// <summary>
    /// The data connection manager (DataConnectionManagerView's page): one row for each page object
    /// whose data a connected data service gives, following the repository's results. A row stays
    /// while its page object has a result and takes each new one; it is disposed when the page
    /// object has none any more, and with the manager.
    /// </summary>
    public sealed class DataConnectionManagerVM : ViewModelBase, IInjectableViewModel, IViewable, IDisposable
    {
        private readonly ObservableCollection<IDataConnectionManagerPageObjectVM> _dataConnections = new();
        private readonly IDisposable _subscription;
        private readonly IViewModelFactory _viewModelFactory;

        public DataConnectionManagerVM(IConnectedDataServiceRepository connectedDataServiceRepository, IViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
            DataConnections = new ReadOnlyObservableCollection<IDataConnectionManagerPageObjectVM>(_dataConnections);
            _subscription = connectedDataServiceRepository.OnNewPageObjectDataServiceResults().Subscribe(OnResults);
        }

        public ReadOnlyObservableCollection<IDataConnectionManagerPageObjectVM> DataConnections { get; }

        private void OnResults(ImmutableArray<IPageObjectDataServiceResult> results)
        {
            foreach (var row in _dataConnections.Where(row => !results.Any(x => x.PageObjectKey == row.PageObjectKey)).ToList())
            {
                _dataConnections.Remove(row);
                row.Dispose();
            }

            foreach (var result in results)
            {
                var row = _dataConnections.FirstOrDefault(x => x.PageObjectKey == result.PageObjectKey);
                if (row is null)
                {
                    _dataConnections.Add(_viewModelFactory.Create<IDataConnectionManagerPageObjectVM>(vm => vm.OnNewResult(result)));
                }
                else
                {
                    row.OnNewResult(result);
                }
            }
        }

        public void Dispose()
        {
            _subscription.Dispose();
            foreach (var row in _dataConnections)
            {
                row.Dispose();
            }

            _dataConnections.Clear();
        }
    }
}
