/*
 * Carries a new file path, the trackers whose data services it concerns, and the importer used to
 * refetch their data. The path and importer must be non-null. The trackers array is stored
 * unchecked and may be empty.
 */
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Tracking;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeExcelDataServiceFilePathHistoryCommand
    {
        public ChangeExcelDataServiceFilePathHistoryCommand(IFilePath newFilePath,
            ImmutableArray<IConnectedDataServiceTracker> trackers, DataImporterManager dataImporter)
        {
            NewFilePath = newFilePath ?? throw new ArgumentNullException(nameof(newFilePath));
            Trackers = trackers;
            DataImporter = dataImporter ?? throw new ArgumentNullException(nameof(dataImporter));
        }

        public DataImporterManager DataImporter { get; }

        public IFilePath NewFilePath { get; }

        public ImmutableArray<IConnectedDataServiceTracker> Trackers { get; }
    }
}
