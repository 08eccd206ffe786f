/*
 * Shows whether a page object's data source is embedded or reached through an external connection.
 * An observer on the project pipeline calls OnPageObjectChanged for the page object key. That
 * handler looks up the data service and sets the icon, name and embedded flag, and the two display
 * strings are derived from the flag. Dispose stops the observer.
 */
using System;
using System.Windows.Input;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Class used to interact with the user to embed a data service.
    /// </summary>
    public sealed class DataServiceEmbedVM : ViewModelBase, IDisposable
    {
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly IDataServiceManager _dataServiceManager;
        private readonly PageObjectKey _pageObjectKey;
        private readonly PageObjectObserver _pageObjectObserver;
        private AbstractIcons _connectionTypeIcon;
        private string _connectionTypeName;
        private bool _isEmbeded;

        public DataServiceEmbedVM(PageObjectKey pageObjectKey, IDataServiceManager dataServiceManager, IProjectPipeline pipeline)
        {
            _pageObjectKey = pageObjectKey;
            _dataServiceManager = dataServiceManager ?? throw new ArgumentNullException(nameof(dataServiceManager));
            // Running the handler on the observer's last result right away fills the properties at
            // construction instead of waiting for the next change.
            _pageObjectObserver = new PageObjectObserver(pipeline, pageObjectKey, OnPageObjectChanged);
            _pageObjectObserver.CallbackWithLastResult();

            // ConnectionType and ConnectionWord are computed from IsEmbedded with no field of
            // their own, so they are registered against it to refresh when it changes.
            AddBinding(nameof(IsEmbedded), nameof(ConnectionType));
            AddBinding(nameof(IsEmbedded), nameof(ConnectionWord));
        }

        public AbstractIcons CommandIcon => AbstractIcons.DataService;

        public AbstractIcons ConnectionTypeIcon
        {
            get => _connectionTypeIcon;
            set => SetAndNotifyPropertyChanged(ref _connectionTypeIcon, value);
        }

        public string ConnectionTypeName
        {
            get => _connectionTypeName;
            set => SetAndNotifyPropertyChanged(ref _connectionTypeName, value);
        }

        public string ConnectionType => IsEmbedded ? "Your data is embedded" : "External connection";
        public string ConnectionWord => IsEmbedded ? "into" : "from";
        public ICommand EmbedCommand { get; set; }

        public bool IsEmbedded
        {
            get => _isEmbeded;
            set => SetAndNotifyPropertyChanged(ref _isEmbeded, value);
        }

        public void Dispose()
        {
            // Only the first call sees the flag as false and disposes the observer; later or
            // concurrent calls return at once.
            if (_isDisposed.CompareExchangeTo(true) == true) return;

            _pageObjectObserver.Dispose();
        }

        public void OnPageObjectChanged(Maybe<IPageObjectResult> result)
        {
            // With no result, or a page object that is not data-driven, the previous values stay
            // as they are.
            if (!result.HasValue) return;
            if (!(result.Value.PageObject is IDataDrivenPageObject pageObj)) return;

            try
            {
                var dataService = _dataServiceManager.GetDataService(pageObj.DataSourceKey);

                ConnectionTypeIcon = dataService.MetaData.Icon;
                ConnectionTypeName = dataService.MetaData.Name;
                // Only an EmbeddedDataService counts as embedded; any other service type shows
                // "External connection" and "from".
                IsEmbedded = dataService is Data.DataServices.EmbeddedDataService;
            }
            catch
            {
                // Any exception from the lookup or metadata access gives the warning icon, a fixed
                // name and not embedded.
                ConnectionTypeIcon = AbstractIcons.Warning;
                ConnectionTypeName = "Broken connection";
                IsEmbedded = false;
            }
        }
    }
}
