/*
 * View model for a group of data connections, exposing the per-page-object connection view models
 * as a read-only observable collection, plus error state, has-connections and fetching flags, and
 * the group's connection state results either as a snapshot or as a change stream.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Services;
using DynamicData;
using System;
using System.Collections.Immutable;
using System.ComponentModel;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public interface IDataConnectionGroupVM : IInjectableViewModel, IViewable
    {
        event PropertyChangedEventHandler PropertyChanged;

        System.Collections.ObjectModel.ReadOnlyObservableCollection<IDataConnectionManagerPageObjectVM> DataConnections { get; }

        DataConnectionErrorState ErrorState { get; }
        bool HasConnections { get; }

        bool IsFetching { get; }

        ImmutableArray<DataConnectionStateResult> GetDataConnectionStateResults();
        /// <summary>
        /// Supplies the group key and a DynamicData cache of page object data service results keyed
        /// by PageObjectKey.
        /// </summary>
        void Initialize(IDataConnectionGroupKey key, IObservableCache<IPageObjectDataServiceResult, PageObjectKey> source);
        IObservable<ImmutableArray<DataConnectionStateResult>> OnDataConnectionResultsChanged();
    }
}
