/*
 * Keeps a list of data services, a tracker at the same index for each one, and a map from each
 * data service key to that index. UpdateFromDataServices rebuilds all three whenever the service
 * list changes. During a rebuild, a tracker whose key was already present is reused and handed the
 * new service through SetDataService; any other key gets a new tracker. ExcelDataService and
 * RandomDataService get connected trackers, while EmbeddedDataService and StaticDataService get
 * static ones. Every lookup goes through the key map to an index into the arrays.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Oak.Core.Tracking
{
	/// <summary>
	///   Stores the data service trackers.
	/// </summary>
	/// <remarks>
	///   This class exist so that we can build a new tracker list with the same identity trackers as the previous one and
	///   thereby avoid tearing down the connection for trackers with the same <see cref="DataServiceKey" />.
	/// </remarks>
	internal sealed class TrackerInfo
	{
		/// <summary>
		/// _dataServices and _trackers are parallel arrays, and _keyMap values index into both;
		/// because all three start empty, the first update creates every tracker from scratch.
		/// </summary>
		private ImmutableArray<IDataService> _dataServices = ImmutableArray<IDataService>.Empty;
		private ImmutableDictionary<DataServiceKey, int> _keyMap = ImmutableDictionary<DataServiceKey, int>.Empty;
		private ImmutableArray<IDataServiceTracker> _trackers = ImmutableArray<IDataServiceTracker>.Empty;
		public ImmutableDictionary<DataServiceKey, int> KeyMap => _keyMap;

		public ImmutableArray<IDataServiceTracker> Trackers => _trackers;

		private static ConnectedDataServiceTracker<TDataService> CreateConnectedTracker<TDataService>(
			TDataService dataService, Maybe<IDataServiceTracker> currentTracker)
			where TDataService : class, IConnectedDataService
		{
			// No tracker existed under this key in the previous set, so a fresh tracker is built
			// from the service.
			if (!currentTracker.HasValue)
			{
				return new ConnectedDataServiceTracker<TDataService>(dataService);
			}

			// The cast yields null when the key previously belonged to a service that produced a
			// different tracker class, for example a static tracker where a connected one is now
			// needed.
			var connectedDataServiceTracker = currentTracker.Value as ConnectedDataServiceTracker<TDataService>;
			if (connectedDataServiceTracker == null)
			{
				throw new InvalidOperationException(
					$"Found a tracker with the same key as the data service, but with the wrong type. Expected: {typeof(ConnectedDataServiceTracker<TDataService>)}. Actual: [{currentTracker.Value?.GetType()}]");
			}

			// SetDataService returns early when the instance is unchanged; otherwise
			// SetDataServiceCore re-evaluates the connected tracker's state before the reference
			// is swapped.
			connectedDataServiceTracker.SetDataService(dataService);
			return connectedDataServiceTracker;
		}

		private static ImmutableDictionary<DataServiceKey, int> CreateKeyMap(
			ImmutableArray<IDataServiceTracker> trackers)
		{
			var builder = ImmutableDictionary.CreateBuilder<DataServiceKey, int>();
			for (int i = 0; i < trackers.Length; i++)
			{
				// The key is read back from the tracker, which already holds dataServices[i]; Add
				// throws on a duplicate key, so a list with two services sharing a key makes the
				// rebuild fail.
				builder.Add(trackers[i].DataService.Key, i);
			}

			return builder.ToImmutable();
		}

		private static StaticDataServiceTracker<TDataService> CreateStaticTracker<TDataService>(TDataService dataService,
			Maybe<IDataServiceTracker> currentTracker)
			where TDataService : class, IDataService
		{
			if (!currentTracker.HasValue)
			{
				return new StaticDataServiceTracker<TDataService>(dataService);
			}

			var staticDataServiceTracker = currentTracker.Value as StaticDataServiceTracker<TDataService>;
			if (staticDataServiceTracker == null)
			{
				throw new InvalidOperationException(
					$"Found a tracker with the same key as the data service, but with the wrong type. Expected: {typeof(StaticDataServiceTracker<TDataService>)}. Actual: [{currentTracker.Value?.GetType()}]");
			}

			staticDataServiceTracker.SetDataService(dataService);
			return staticDataServiceTracker;
		}

		private static IDataServiceTracker CreateTracker(IDataService dataService,
			ImmutableArray<IDataServiceTracker> oldTrackers, ImmutableDictionary<DataServiceKey, int> oldLookup)
		{
			if (dataService == null) throw new ArgumentNullException(nameof(dataService));

			Maybe<IDataServiceTracker> currentTracker = Maybe<IDataServiceTracker>.Empty;
			int lastIndex;
			// With an old map {A:0, B:1} and a new list [B, C], B reuses old tracker 1, C finds
			// nothing and gets a new tracker, and A's tracker is simply dropped.
			if (oldLookup.TryGetValue(dataService.Key, out lastIndex))
			{
				currentTracker = new Maybe<IDataServiceTracker>(oldTrackers[lastIndex]);
			}

			IDataServiceTracker dataServiceTracker;
			// The type checks run in a fixed order, and a service matching none of the four types
			// throws NotSupportedException.
			var excelDataService = dataService as ExcelDataService;
			if (excelDataService != null)
			{
				dataServiceTracker = CreateConnectedTracker(excelDataService, currentTracker);
			}
			else
			{
				var randomDataService = dataService as RandomDataService;
				if (randomDataService != null)
				{
					dataServiceTracker = CreateConnectedTracker(randomDataService, currentTracker);
				}
				else
				{
					var embeddedDataService = dataService as EmbeddedDataService;
					if (embeddedDataService != null)
					{
						dataServiceTracker = CreateStaticTracker(embeddedDataService, currentTracker);
					}
					else
					{
						var staticDataService = dataService as StaticDataService;
						if (staticDataService != null)
						{
							dataServiceTracker = CreateStaticTracker(staticDataService, currentTracker);
						}
						else
						{
							throw new NotSupportedException(
								$"Currently we don't support this data service: [{dataService}]");
						}
					}
				}
			}

			return dataServiceTracker;
		}

		private static ImmutableArray<IDataServiceTracker> CreateTrackers(ImmutableArray<IDataService> dataServices,
			ImmutableArray<IDataServiceTracker> oldTrackers, ImmutableDictionary<DataServiceKey, int> oldLookup)
		{
			// The new trackers follow the order of dataServices, not the old tracker order, which
			// is why the key map is rebuilt afterwards.
			var trackerArray = new IDataServiceTracker[dataServices.Length];
			for (int i = 0; i < dataServices.Length; i++)
			{
				trackerArray[i] = CreateTracker(dataServices[i], oldTrackers, oldLookup);
			}

			return trackerArray.ToImmutableArray();
		}

		internal Maybe<IDataServiceTracker> FindTrackerByKey(DataServiceKey dataServiceKey)
		{
			int index;
			// Returns Empty for an unknown key instead of throwing, unlike GetTrackerByKey and
			// GetDataServiceByKey.
			return _keyMap.TryGetValue(dataServiceKey, out index)
				? new Maybe<IDataServiceTracker>(_trackers[index])
				: Maybe<IDataServiceTracker>.Empty;
		}

		internal ImmutableArray<IConnectedDataServiceTracker> GetConnectedTrackers()
		{
			return _trackers.OfType<IConnectedDataServiceTracker>().ToImmutableArray();
		}

		internal ImmutableArray<IConnectedDataServiceTracker> GetConnectedTrackers(
			Func<IConnectedDataServiceTracker, bool> predicate)
		{
			return _trackers.OfType<IConnectedDataServiceTracker>().Where(predicate).ToImmutableArray();
		}

		internal IDataService GetDataServiceByKey(DataServiceKey dataServiceKey)
		{
			int index;
			if (!_keyMap.TryGetValue(dataServiceKey, out index))
			{
				// Throws InvalidOperationException here, whereas GetTrackerByKey throws
				// DataServiceTrackerNotFoundException for the same missing-key case.
				throw new InvalidOperationException($"Could not find a data service with the key: [{dataServiceKey}]");
			}

			return _dataServices[index];
		}

		internal ImmutableArray<IDataService> GetDataServices() => _dataServices;

		internal IDataServiceTracker GetTrackerByKey(DataServiceKey dataServiceKey)
		{
			int index;
			if (!_keyMap.TryGetValue(dataServiceKey, out index))
			{
				throw new DataServiceTrackerNotFoundException(
					$"Could not find a data service tracker based on the key: [{dataServiceKey}]");
			}

			return _trackers[index];
		}

		internal ImmutableArray<IDataServiceTracker> GetTrackers(Func<IDataServiceTracker, bool> predicate)
		{
			return _trackers.Where(predicate).ToImmutableArray();
		}

		public bool HasConnectedTrackers()
		{
			return _trackers.OfType<IConnectedDataServiceTracker>().Any();
		}

		internal bool TryGetDataService(DataServiceKey dataServiceKey, out IDataService dataService)
		{
			int index;
			if (_keyMap.TryGetValue(dataServiceKey, out index))
			{
				dataService = _dataServices[index];
				return true;
			}

			dataService = null;
			return false;
		}

		internal void UpdateFromDataServices(ImmutableArray<IDataService> dataServices, out bool changed)
		{
			// When the new array matches the current one by IsSequenceDataEqual, nothing is
			// rebuilt, no SetDataService calls are made, and changed reports false.
			if (_dataServices.IsSequenceDataEqual(dataServices))
			{
				changed = false;
				return;
			}

			var oldTrackers = _trackers;
			var oldMap = _keyMap;
			// Trackers and the map are built from the old state before any field is overwritten,
			// so an exception here leaves the three fields as they were; trackers already reused
			// earlier in the loop, however, will have had SetDataService called.
			var trackers = CreateTrackers(dataServices, oldTrackers, oldMap);
			var keymap = CreateKeyMap(trackers);
			_dataServices = dataServices;
			_trackers = trackers;
			_keyMap = keymap;
			changed = true;
		}
	}
}
