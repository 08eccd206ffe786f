using System;
using System.Threading;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Data.Errors;

namespace Dratanor.Oak.Core.Tracking
{
	/// <summary>
	///   Keeps track of the state and error messages of a connected data service.
	/// </summary>
	/// <typeparam name="TDataService"> The exact type of the tracked data service. </typeparam>
	/// <remarks>
	///   Error messages will be preserved so that the user won't face synchronization errors with an error message
	///   sometimes getting lost.
	/// </remarks>
	public sealed class ConnectedDataServiceTracker<TDataService> :
		DataServiceTracker<TDataService>, IConnectedDataServiceTracker, IConnectedDataServiceTrackerSource
		where TDataService : class, IConnectedDataService
	{
		/// <summary>
		/// Backing store for DataState as an int so Interlocked.Exchange can swap it atomically.
		/// </summary>
		private EventSource<IConnectedDataServiceTracker, EventArgs> _dataStateChanged;
		private int _dataState;
		private EventSource<IConnectedDataServiceTracker, EventArgs> _errorMessageChanged;
		private IDataErrorMessage _errorMessage;
		/// <summary>
		/// Number of fetches started but not yet ended; above zero means IsFetching is true.
		/// </summary>
		private int _fetchingOperationCounter;
		private EventSource<IConnectedDataServiceTracker, EventArgs> _fetchingStateChanged;
		/// <summary>
		/// Tokens carry the version they were issued under; raising this makes every older token
		/// stale.
		/// </summary>
		private int _fetchingVersion;
		/// <summary>
		/// Newest data seen, whether or not it has been checked out into the data service.
		/// </summary>
		private ExternalData _newData;

		/// <summary>
		///   Initializes a new instance of the <see cref="ConnectedDataServiceTracker{TDataService}" /> class with the given data service.
		/// </summary>
		/// <param name="dataService"> The data service to track. </param>
		/// <exception cref="ArgumentNullException"> <paramref name="dataService" /> is <c>null</c> . </exception>
		public ConnectedDataServiceTracker(TDataService dataService) : base(dataService)
		{
			if (dataService == null) throw new ArgumentNullException(nameof(dataService));
			// The tracker starts with the service's own data, so NewData initially matches what is
			// checked out.
			_newData = dataService.GetExternalData();
		}

		/// <summary>
		///   Gets the data state of the tracked data service.
		/// </summary>
		/// <remarks>
		///   If <see cref="ErrorMessage" /> is not <c>null</c>, <see cref="DataState" /> can still be different than
		///   <see cref="DataState.Undefined" /> if it previously was acquired.
		///   The error message indicates a preceding error, either during data acquisition or initial synchronization.
		/// </remarks>
		public DataState DataState
		{
			// Casts back from the int backing field kept for Interlocked.Exchange.
			get { return (DataState) _dataState; }
			private set
			{
				// Exchange returns the previous value, so the event is raised only when the value
				// actually changed, and only once even under concurrent setters.
				int newValue = (int) value;
				// Synchronize in case it's called concurrently
				if (Interlocked.Exchange(ref _dataState, newValue) == newValue)
				{
					return;
				}

				_dataStateChanged.Raise(this, EventArgs.Empty);
			}
		}

		/// <summary>
		///   Gets an error message if an error conditions are available.
		/// </summary>
		public IDataErrorMessage ErrorMessage
		{
			get { return _errorMessage; }
			private set
			{
				// Reference comparison: an equal but distinct message instance still counts as a
				// change and raises the event.
				if (_errorMessage == value) return;
				_errorMessage = value;
				_errorMessageChanged.Raise(this, EventArgs.Empty);
			}
		}

		/// <summary>
		///   Gets a value indicating whether an error message is available.
		/// </summary>
		/// <remarks> <c>true</c> if an error message is available, otherwise <c>false</c> . </remarks>
		public bool HasErrorMessage => ErrorMessage != null;

		/// <summary>
		///   Gets a value indicating whether there is a fetch operation underway.
		/// </summary>
		/// <remarks> <c>true</c> if a fetch operation is underway, otherwise <c>false</c> . </remarks>
		public bool IsFetching => _fetchingOperationCounter > 0;

		/// <summary>
		///   Gets fetched data that haven't been checked out yet.
		/// </summary>
		public ExternalData NewData => _newData;

		/// <summary>
		///   Gets an <see cref="IEvent{TSender,TArgs}" /> triggered when <see cref="DataState" /> has changed.
		/// </summary>
		public IEvent<IConnectedDataServiceTracker, EventArgs> DataStateChanged => _dataStateChanged.Get();

		/// <summary>
		///   Gets an <see cref="IEvent{TSender,TArgs}" /> triggered when <see cref="ErrorMessage" /> has changed.
		/// </summary>
		public IEvent<IConnectedDataServiceTracker, EventArgs> ErrorMessageChanged
			=> _errorMessageChanged.Get();

		/// <summary>
		///   Gets an <see cref="IEvent{TSender,TArgs}" /> triggered when <see cref="IsFetching" /> has changed.
		/// </summary>
		public IEvent<IConnectedDataServiceTracker, EventArgs> FetchingStateChanged => _fetchingStateChanged.Get();

		/// <summary>
		/// Called when the source definition changes, so results from fetches against the old
		/// source are dropped.
		/// </summary>
		private void InvalidateFetchingTokens()
		{
			_fetchingVersion++;
		}

		/// <summary>
		/// Tokens not created by this tracker are always invalid, as are tokens issued before the
		/// last invalidation.
		/// </summary>
		private bool IsTokenValid(IFetchingToken token)
		{
			var fetchingToken = token as FetchingToken;
			return fetchingToken != null && fetchingToken.Version >= _fetchingVersion;
		}

		/// <summary>
		/// Fetching state only flips when the last outstanding fetch ends, e.g. 2 -&gt; 1 raises
		/// nothing, 1 -&gt; 0 raises.
		/// </summary>
		private void ReportFetchingEnd()
		{
			int numberOfFetches = Interlocked.Decrement(ref _fetchingOperationCounter);
			if (numberOfFetches == 0)
			{
				_fetchingStateChanged.Raise(this, EventArgs.Empty);
			}

			// The counter is left negative here, and the check runs after the zero check, so an
			// extra end does not raise the event before throwing.
			if (numberOfFetches < 0)
			{
				throw new InvalidOperationException("A fetch operation has been ended multiple times");
			}
		}

		/// <summary>
		/// Only the 0 -&gt; 1 transition raises the event; nested fetches just increment.
		/// </summary>
		private void ReportFetchingStart()
		{
			if (Interlocked.Increment(ref _fetchingOperationCounter) == 1)
			{
				_fetchingStateChanged.Raise(this, EventArgs.Empty);
			}
		}

		/// <summary>
		///   Reports an error message.
		/// </summary>
		/// <param name="errorMessage"> The error message to report. </param>
		/// <exception cref="ArgumentNullException"> <paramref name="errorMessage" /> is <c>null</c> . </exception>
		public void ReportErrorMessage(IDataErrorMessage errorMessage)
		{
			ErrorMessage = errorMessage ?? throw new ArgumentNullException(nameof(errorMessage));
		}

		/// <summary>
		///   Reports that data acquisition has been started.
		/// </summary>
		/// <returns> An <see cref="IFetchingToken" /> used to identify the acquisition operation. </returns>
		public IFetchingToken ReportFetching()
		{
			// The counter is incremented before the token exists, so disposing the token is the
			// one way to balance it.
			ReportFetchingStart();
			// Disposing the token ends the fetch; the token captures the version current at start.
			return new FetchingToken(_fetchingVersion, ReportFetchingEnd);
		}

		/// <summary>
		///   Reports new data received from an acquisition operation.
		/// </summary>
		/// <param name="data"> The data received </param>
		/// <param name="token"> The token identifying the acquisition operation. </param>
		/// <exception cref="ArgumentNullException"> <paramref name="data" /> or <paramref name="token" /> is <c>null</c> . </exception>
		/// <remarks>
		///   The new data will be ignored if <paramref name="data" /> is not newer than the data already received,
		///   and the state of this component will remain unchanged.
		/// </remarks>
		public void ReportNewData(ExternalData data, IFetchingToken token)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));
			if (token == null) throw new ArgumentNullException(nameof(token));

			// Data from a fetch started against a previous source definition is discarded
			// silently.
			if (!IsTokenValid(token))
			{
				return;
			}

			// Only strictly newer data is accepted; an equal timestamp is ignored, leaving state
			// unchanged.
			if (data.Timestamp <= _newData.Timestamp)
			{
				return;
			}

			// Compared against what is checked out in the service, not against the previous
			// NewData.
			var dataState = DataService.GetExternalData()
				.IsDataEqual(data, ContentConfig.All)
				? DataState.UpToDate
				: DataState.NewDataAvailable;

			// Successful data clears any earlier error before state changes are announced.
			ErrorMessage = null;
			_newData = data;
			DataState = dataState;
		}

		/// <summary>
		///   Reports an error message received before synchronization has been performed.
		/// </summary>
		/// <param name="errorMessage"> The error message to report. </param>
		/// <exception cref="ArgumentNullException"> <paramref name="errorMessage" /> is <c>null</c> . </exception>
		/// <remarks>
		///   Pre-fetch error messages normally originate from one-off operations that influences the data service in-memory such as
		///   modifiers. The consequence is that data have been damaged or can't be trusted. Synchronization needs to be performed.
		/// </remarks>
		public void ReportPreFetchErrorMessage(IDataErrorMessage errorMessage)
		{
			ErrorMessage = errorMessage ?? throw new ArgumentNullException(nameof(errorMessage));
		}

		/// <summary>
		/// Runs before the base class switches the reference, so DataService still returns the old
		/// instance here.
		/// </summary>
		protected override void SetDataServiceCore(TDataService oldDataService, TDataService newDataService)
		{
			bool equal = oldDataService.IsSourceDefinitionEqual(newDataService);
			if (!equal)
			{
				// Fetches in flight against the old source must not deliver data for the new one.
				InvalidateFetchingTokens();
				// OK, we can't compare external data from a different source so we need to re-evaluate the state
			}

			var externalData = newDataService.GetExternalData();
			bool timeIsBigger = externalData.Timestamp > _newData.Timestamp;
			bool dataEqual = _newData.IsDataEqual(externalData, ContentConfig.All);
			// An error is cleared when the source changed or the new service carries newer data
			// than any fetched so far.
			if (!equal || timeIsBigger)
			{
				ErrorMessage = null;
			}

			// Same source, older-or-equal data that differs from the fetched data: keep the
			// fetched data as pending.
			if (equal && !dataEqual && !timeIsBigger)
			{
				DataState = DataState.NewDataAvailable;
				return;
			}

			// Otherwise the service's data becomes the baseline and is considered synchronized.
			_newData = externalData;
			DataState = DataState.UpToDate;
		}

		/// <summary>
		///   Creates a <see cref="IDataService" /> that are synchronized with the internal external data.
		/// </summary>
		/// <returns> A new <see cref="IDataService" /> instance. </returns>
		public IDataService WithCheckedOutData()
		{
			return DataService.WithExternalData(_newData);
		}

		private sealed class FetchingToken : IFetchingToken, IDisposable
		{
			/// <summary>
			/// Cleared on first Dispose so a repeated Dispose does not end the fetch twice.
			/// </summary>
			private Action _disposeAction;

			public FetchingToken(int version, Action disposeAction)
			{
				_disposeAction = disposeAction ?? throw new ArgumentNullException(nameof(disposeAction));
				Version = version;
			}

			public int Version { get; }

			public void Dispose()
			{
				// Read and cleared before invoking so the end action runs at most once per token
				// in sequential use.
				var disposeAction = _disposeAction;
				_disposeAction = null;
				disposeAction?.Invoke();
			}
		}
	}
}
