/*
 * Replaces a project's data services with supplied services that have matching keys, as a history
 * command. The handler passes the new services to a project visitor process, which rebuilds the
 * project with the updated list.
 */
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.History;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public class UpdateDataServicesHistoryCommandHandler : IHistoryCommandHandler<UpdateDataServicesHistoryCommand>
    {
        public void Execute(UpdateDataServicesHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.DataServices));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly ImmutableArray<IDataService> _newDataServices;

            public Process(ImmutableArray<IDataService> dataServices)
            {
                _newDataServices = dataServices;
            }

            /// <summary>
            /// Loops over the original array, so reassigning dataServices inside the loop does not
            /// change what is visited. Existing order is kept, and new services whose key matches
            /// no existing one are not added.
            /// </summary>
            protected override Project VisitProject(Project project)
            {
                var dataServices = project.DataServices;
                foreach (var existingDataService in dataServices)
                {
                    foreach (var newDataService in _newDataServices)
                    {
                        if (newDataService.Key == existingDataService.Key)
                        {
                            // Replace throws if existingDataService is no longer in the array, so
                            // two new services sharing a key would fail on the second match.
                            dataServices = dataServices.Replace(existingDataService, newDataService);
                        }
                    }
                }
                project = project.WithDataServices(dataServices);

                return project;
            }
        }
    }
}
