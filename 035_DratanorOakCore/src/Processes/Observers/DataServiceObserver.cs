/*
 * Keeps a count of how often one data service is used in the latest project and reports it to a
 * callback. The constructor computes the count from the pipeline target's last result and
 * subscribes. Each ProjectResult passed to Handle recounts and invokes the callback, and
 * CallbackWithLastResult replays the stored count. Dispose unsubscribes from the target.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.Observers {
   public class DataServiceObserver: IResultHandler<ProjectResult>, IDisposable {
    #region Private Data Members

    private readonly Action<Maybe<DataServiceObserverResult>> _callback;

    private readonly DataServiceKey _dataServiceKey;

    private readonly InterlockedBoolean _isDisposed =
        new InterlockedBoolean(false);

    private readonly IPipelineTarget<ProjectResult> _target;

    private DataServiceObserverResult _lastResult;

    #endregion

    #region Private Methods

    private DataServiceObserverResult ParseResult(
        ProjectResult lastResult) {
        return new DataServiceObserverResult(lastResult.Project
            .FindDataServiceUsages(_dataServiceKey).Length);
    }

    #endregion

    #region Public Methods

    public DataServiceObserver(
        IPipelineTarget<ProjectResult> target,
        DataServiceKey dataServiceKey,
        Action<Maybe<DataServiceObserverResult>> callback) {
        _target = target;
        _dataServiceKey = dataServiceKey;
        _callback = callback;

        // The initial count is stored but not reported; callers use CallbackWithLastResult to
        // deliver it.
        _lastResult = ParseResult(target.LastResult);

        _target.Subscribe(this);
    }


    public void CallbackWithLastResult() {
        _callback.Invoke(_lastResult);
    }

    public void Dispose() {
        // The interlocked flag makes repeated Dispose calls return early instead of unsubscribing
        // again.
        if (_isDisposed.CompareExchangeTo(true)) {
            return;
        }

        _target.Unsubscribe(this);
    }

    public void Handle(ProjectResult result) {
        _lastResult = ParseResult(result);
        _callback.Invoke(_lastResult);
    }

    #endregion
}

    public class DataServiceObserverResult {
        public DataServiceObserverResult(int usages) {
            Usages = usages;
        }
        public int Usages { get; }
    }
}
