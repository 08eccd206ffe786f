/*
 * Immutable request to point Excel data services at a new file path, carrying that path, where
 * null throws, and the connected trackers whose services are affected.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeExcelDataServiceFilePathCommand
    {
        public ChangeExcelDataServiceFilePathCommand(
            IFilePath newFilePath, 
            ImmutableArray<IConnectedDataServiceTracker> trackers)
        {
            NewFilePath = newFilePath ?? throw new ArgumentNullException(nameof(newFilePath));
            Trackers = trackers;
        }

        public IFilePath NewFilePath { get; }
        public ImmutableArray<IConnectedDataServiceTracker> Trackers { get; }
    }
}
