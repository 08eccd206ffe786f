/*
 * Merges change notifications from a fixed set of connected data service trackers into one Changed
 * event. The constructor weakly subscribes the same handler to four events on each tracker, and
 * any of them raises Changed with this group as sender and empty args. Dispose removes the same
 * four subscriptions per tracker; because Trackers is immutable, it walks exactly the trackers the
 * constructor subscribed to.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Events.Extensions;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.UI.ViewModels.DataHandling
{
  public sealed class DataServiceTrackerGroup : IDisposable
  {
    #region Constructors
    public DataServiceTrackerGroup(ImmutableArray<IConnectedDataServiceTracker> trackers)
    {
      Trackers = trackers;

      foreach (IConnectedDataServiceTracker tracker in Trackers)
      {
        // DataServiceChanged is declared with IDataServiceTracker as sender and the other three
        // with IConnectedDataServiceTracker; the one handler taking IDataServiceTracker is passed
        // for all four.
        _listener.SubscribeWeak<IDataServiceTracker, EventArgs>(tracker.DataServiceChanged, OnTrackerChanged);
        _listener.SubscribeWeak<IConnectedDataServiceTracker, EventArgs>(tracker.DataStateChanged, OnTrackerChanged);
        _listener.SubscribeWeak<IConnectedDataServiceTracker, EventArgs>(tracker.ErrorMessageChanged, OnTrackerChanged);
        _listener.SubscribeWeak<IConnectedDataServiceTracker, EventArgs>(tracker.FetchingStateChanged, OnTrackerChanged);
      }
    }
    #endregion

    #region Interfaces
    #region IDisposable
    public void Dispose()
    {
      foreach (IConnectedDataServiceTracker tracker in Trackers)
      {
        _listener.Unsubscribe<IDataServiceTracker, EventArgs>(tracker.DataServiceChanged, OnTrackerChanged);
        _listener.Unsubscribe<IConnectedDataServiceTracker, EventArgs>(tracker.DataStateChanged, OnTrackerChanged);
        _listener.Unsubscribe<IConnectedDataServiceTracker, EventArgs>(tracker.ErrorMessageChanged, OnTrackerChanged);
        _listener.Unsubscribe<IConnectedDataServiceTracker, EventArgs>(tracker.FetchingStateChanged, OnTrackerChanged);
      }
    }

    #endregion
    #endregion

    #region Properties
    public IEvent<DataServiceTrackerGroup, EventArgs> Changed => _changed.Get();
    public ImmutableArray<IConnectedDataServiceTracker> Trackers { get; }
    #endregion

    #region Methods
    private void OnTrackerChanged(IDataServiceTracker sender, EventArgs args)
    {
      // The firing tracker and its args are dropped, so subscribers learn only that something in
      // the group changed and must read Trackers for details.
      _changed.Raise(this, EventArgs.Empty);
    }
    #endregion

    #region Fields
    private EventSource<DataServiceTrackerGroup, EventArgs> _changed;
    private EventListener _listener;
    #endregion
  }
}
