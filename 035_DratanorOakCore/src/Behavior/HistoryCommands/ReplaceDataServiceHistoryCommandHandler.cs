/*
 * Swaps one data service in the project for a new one with the same key, as one history step. The
 * nested process finds the existing service by key and replaces it in the project's list.
 */
using Dratanor.Oak.Core.Commands;
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;
    using System.Linq;

    using Dratanor.Data.DataServices;

    using DocumentModel;

    public sealed class ReplaceDataServiceHistoryCommandHandler : IHistoryCommandHandler<ReplaceDataServiceCommand>
    {
        private class Process : ProjectVisitorProcess
        {
            private readonly IDataService _dataService;

            public Process(IDataService dataService)
            {
                this._dataService = dataService;
            }

            protected override Project VisitProject(Project project)
            {
                // Single throws unless exactly one service in the project has the new service's
                // key. The replacement must therefore match one existing entry.
                IDataService replacedDataService = project.DataServices.Single(x => x.Key == this._dataService.Key);
                // Replace swaps the found instance for the new one in the project's list of data
                // services.
                project = project.WithDataServices(project.DataServices.Replace(replacedDataService, this._dataService));

                return project;
            }
        }

        public void Execute(ReplaceDataServiceCommand command, IHistoryCommandContext ctx)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            ctx.Run(new Process(command.DataService));
        }
    }
}
