/*
 * View model for an Excel data service that takes new IExcelDataServiceResult values through
 * OnNewDataServiceResult, exposes the current DisplayInfo with property change notification, and
 * publishes connection state changes as an observable.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.UI.Services;
using System;
using System.ComponentModel;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public interface IExcelDataServiceVM : IInjectableViewModel, IViewModel, INotifyPropertyChanged, IViewableWithMetaData
    {
        DisplayInfo Current { get; }

        IObservable<DataConnectionStateResult> OnDataConnectionStateChanged();
        void OnNewDataServiceResult(IExcelDataServiceResult excelDataServiceResult);
    }
}
