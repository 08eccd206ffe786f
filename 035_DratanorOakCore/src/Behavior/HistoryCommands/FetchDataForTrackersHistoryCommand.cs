/*
 * Bundles the connected data service trackers to refresh with the DataImporterManager that fetches
 * them. A null importer throws at construction; the trackers array is stored without any check.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class FetchDataForTrackersHistoryCommand
	{
		public FetchDataForTrackersHistoryCommand(ImmutableArray<IConnectedDataServiceTracker> trackers, DataImporterManager dataImporter)
		{
			Trackers = trackers;
			DataImporter = dataImporter ?? throw new ArgumentNullException(nameof(dataImporter));
		}
		public DataImporterManager DataImporter { get; }
		public ImmutableArray<IConnectedDataServiceTracker> Trackers { get; }
	}
}
