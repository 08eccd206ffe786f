using Dratanor.Data.DataServices;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library;

namespace Dratanor.Oak.Core.Tracking
{
	/// <summary>
	///   An <see cref="IDataServiceTracker" /> for <see cref="IDataService" /> that have non-mutable external data.
	/// </summary>
	/// <typeparam name="TDataService"> The exact type of the data service the tracker is tracking. </typeparam>
	public abstract class DataServiceTracker<TDataService> : IDataServiceTracker, IDataServiceTrackerSource
		where TDataService : class, IDataService
	{
		/// <summary>
		/// Raised after the tracked instance has been replaced.
		/// </summary>
		private EventSource<IDataServiceTracker, System.EventArgs> _dataServiceChanged;
		private TDataService _dataService;

		/// <summary>
		///   Initializes a new instance of the <see cref="DataServiceTracker{TDataService}" /> class with a given data service.
		/// </summary>
		/// <param name="dataService"> The initial data service. </param>
		/// <exception cref="System.ArgumentNullException"> <paramref name="dataService" /> is <c>null</c> . </exception>
		public DataServiceTracker(TDataService dataService)
		{
			if (dataService == null) throw new System.ArgumentNullException(nameof(dataService));
			_dataService = dataService;
		}

		/// <inheritdoc />
		IDataService IDataServiceTracker.DataService => _dataService;

		/// <summary>
		///   Gets the <see cref="IDataService" /> instance that is currently being tracked.
		/// </summary>
		public TDataService DataService => _dataService;

		/// <inheritdoc />
		public IEvent<IDataServiceTracker, System.EventArgs> DataServiceChanged => _dataServiceChanged.Get();

		/// <summary>
		///   Triggers the <see cref="DataServiceChanged" /> event.
		/// </summary>
		protected void OnDataServiceChanged()
		{
			_dataServiceChanged.Raise(this, System.EventArgs.Empty);
		}

		/// <summary>
		///   Cut-of point for derived classes where any state related to the data service can be updated before
		///   switching instances.
		/// </summary>
		/// <param name="oldDataService"> The old data service instance. </param>
		/// <param name="newDataService"> The new data service instance. </param>
		protected virtual void SetDataServiceCore(TDataService oldDataService, TDataService newDataService) { }

		/// <summary>
		/// Replacing is only allowed for a service with the same key, so a tracker never switches
		/// identity.
		/// </summary>
		internal void SetDataService(TDataService newDataService)
		{
			if (newDataService == null) throw new System.ArgumentNullException(nameof(newDataService));
			// The key check runs before the reference check, so even an identical instance must
			// match the key.
			if (newDataService.Key != _dataService.Key)
			{
				throw new System.InvalidOperationException("Cannot change to a data service with a different key");
			}

			// Reference equality: the same instance is a no-op and raises no event.
			if (_dataService == newDataService) return;
			// Derived classes see old and new instances while DataService still returns the old
			// one.
			SetDataServiceCore(_dataService, newDataService);
			// Important that we change the reference after SetDataServiceCore
			_dataService = newDataService;
			// Subscribers see the new instance when the event fires.
			OnDataServiceChanged();
		}
	}
}
