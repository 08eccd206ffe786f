/*
 * Carries a data service to add to the project unless one with its key already exists; the service
 * must be non-null.
 */
using Dratanor.Data.DataServices;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddIfNotExistsDataServiceHistoryCommand
    {
        public AddIfNotExistsDataServiceHistoryCommand(IDataService dataService)
        {
            DataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
        }

        public IDataService DataService { get; }
    }
}
