/*
 * Keeps one notification stream per page object, built from that object's data-service results,
 * and discards streams for objects the project no longer contains. GetNotifications creates or
 * reuses a nested provider per key. The provider feeds non-null repository results into a
 * connection-state resolver and turns its states into notification lists on a subject that replays
 * the latest list. After each project result from the pipeline, Handle disposes and removes
 * providers whose key the inspector no longer finds. Dispose stops the pipeline subscription, then
 * disposes every remaining provider.
 */
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed class DataServiceNotificationProvider : IDataServiceNotificationProvider
	{
		private readonly IProjectPipeline _projectPipeline;
		private readonly IResultInspector _resultInspector;
		private readonly IConnectedDataServiceRepository _dataServiceRepository;

		private readonly IDisposable _subscription;
		private ImmutableDictionary<PageObjectKey, PageObjectNotificationProvider> _pageObjectNotificationProviderMap = ImmutableDictionary<PageObjectKey, PageObjectNotificationProvider>.Empty;


		public DataServiceNotificationProvider(IProjectPipeline projectPipeline, IResultInspector resultInspector, IConnectedDataServiceRepository connectedDataServiceRepository)
		{
			_projectPipeline = projectPipeline;
			_resultInspector = resultInspector;
			_dataServiceRepository = connectedDataServiceRepository;

			_subscription = _projectPipeline.Subscribe(Handle);
		}

		/// <summary>
		/// Cached per key; a key removed by Handle gets a new provider, starting from a fresh empty
		/// list, on its next request.
		/// </summary>
		private PageObjectNotificationProvider GetProvider(PageObjectKey pageObjectKey)
		{
			if (_pageObjectNotificationProviderMap.TryGetValue(pageObjectKey, out var existingProvider))
				return existingProvider;

			var provider = new PageObjectNotificationProvider(pageObjectKey, _dataServiceRepository);
			_pageObjectNotificationProviderMap = _pageObjectNotificationProviderMap.Add(pageObjectKey, provider);
			return provider;
		}

		private void Handle(ProjectResult projectResult)
		{
			// The query enumerates the immutable map as it was when the loop began, so removing
			// entries inside the loop does not disturb the enumeration.
			foreach (var key in _pageObjectNotificationProviderMap.Select(x => x.Key).Where(x => _resultInspector.FindPageObjectResult(x) == null)!)
			{
				if (_pageObjectNotificationProviderMap.TryGetValue(key, out var provider))
				{
					provider.Dispose();
					_pageObjectNotificationProviderMap = _pageObjectNotificationProviderMap.Remove(key);
				}
			}
		}

		public void Dispose()
		{
			_subscription.Dispose();

			foreach (var provider in _pageObjectNotificationProviderMap.Values)
				provider.Dispose();
		}

		public IObservable<ImmutableList<IPageObjectNotification>?> GetNotifications(PageObjectKey pageObjectKey) => GetProvider(pageObjectKey).OnPageObjectNotification();

		private class PageObjectNotificationProvider : IDisposable
		{
			private readonly DataConnectionStateResolver _dataConnectionStateResolver;
			private readonly IConnectedDataServiceRepository _dataServiceRepository;

			private readonly IDisposable _susbscription;
			private readonly System.Reactive.Subjects.BehaviorSubject<ImmutableList<IPageObjectNotification>?> _notifications;

			public PageObjectNotificationProvider(PageObjectKey pageObjectKey, IConnectedDataServiceRepository dataServiceRepository)
			{
				_dataServiceRepository = dataServiceRepository;

				_dataConnectionStateResolver = new();
				// Seeded with an empty list, which new subscribers receive at once.
				_notifications = new System.Reactive.Subjects.BehaviorSubject<ImmutableList<IPageObjectNotification>?>(ImmutableList<IPageObjectNotification>.Empty);

				// Because the subject is the observer, completion or error of the resolver stream
				// also ends the subject.
				var resultSubscription = _dataConnectionStateResolver
					.OnDataConnectionStateChanged()
					.Select(ParseResult)
					.Subscribe(_notifications);

				// Publish plus RefCount shares one repository subscription between the two
				// branches below.
				var pageObjectResultObs = _dataServiceRepository
					.OnNewPageObjectDataServiceResult(pageObjectKey)
					.Publish()
					.RefCount();

				var newResultSubscription = pageObjectResultObs
					.Where(x => x is not null)
					.Select(x => x!)
					.Subscribe(x =>
					{
						_dataConnectionStateResolver.OnNewResult(x.DataServiceResult);
					});

				// A null result clears the notifications directly with an empty list, without
				// involving the resolver.
				var emptyResultSubscription = pageObjectResultObs
					.Where(x => x == null)
					.Select(_ => ImmutableList<IPageObjectNotification>.Empty)
					.Subscribe(_notifications);

				_susbscription = System.Reactive.Disposables.StableCompositeDisposable.Create(resultSubscription, newResultSubscription, emptyResultSubscription);
			}

			/// <summary>
			/// Faulted gives one data-error notification, NewDataAvailable gives one new-data
			/// notification, and any other state gives an empty list.
			/// </summary>
			private ImmutableList<IPageObjectNotification> ParseResult(DataConnectionStateResult result)
			{
				if (result.DataConnectionState == DataConnectionState.Faulted)
					return ImmutableList.Create((IPageObjectNotification)new DataErrorPageObjectNotification());

				if (result.DataConnectionState == DataConnectionState.NewDataAvailable)
					return ImmutableList.Create((IPageObjectNotification)new NewDataAvailablePageObjectNotification());

				return ImmutableList<IPageObjectNotification>.Empty;
			}

			public void Dispose()
			{
				_susbscription.Dispose();
				// Completed after the subscriptions are disposed, so observers receive OnCompleted
				// and no later list.
				_notifications.OnCompleted();
			}

			public IObservable<ImmutableList<IPageObjectNotification>?> OnPageObjectNotification() => _notifications;
		}
	}
}
