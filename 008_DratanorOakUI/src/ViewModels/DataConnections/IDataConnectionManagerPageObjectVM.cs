/*
 * Disposable view model for one page object's data connection; it receives new results through
 * OnNewResult and reports its connection state as a current value or as an observable of changes.
 */
using Dratanor.Data.DataServices;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Services;
using System;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public interface IDataConnectionManagerPageObjectVM : IInjectableViewModel, IViewable, IDisposable
    {        
        /// <summary>
        /// Both keys are nullable, as is the timestamp from GetCurrentDataTimeStamp, so callers
        /// must handle a connection that has none of them.
        /// </summary>
        DataServiceKey? DataServiceKey { get; }       
        bool HideBottomConnector { get; set; }
        PageObjectKey? PageObjectKey { get; }

        DateTime? GetCurrentDataTimeStamp();
        DataConnectionStateResult GetDataConnectionStateResult();
        IObservable<DataConnectionStateResult> OnDataConnectionStateChanged();
        void OnNewResult(IPageObjectDataServiceResult result);
    }
}
