/*
 * Adds a data service to the project unless the project already holds one with an equal key. The
 * private process overrides only the project step of the visit.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddIfNotExistsDataServiceHistoryCommandHandler : IHistoryCommandHandler<AddIfNotExistsDataServiceHistoryCommand>
    {
        public void Execute(AddIfNotExistsDataServiceHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.DataService));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly IDataService _dataService;

            public Process(IDataService dataService)
            {
                _dataService = dataService;
            }

            protected override Project VisitProject(Project project)
            {
                // The match is by Key.Equals, so a different instance with the same key counts as
                // present and the project is returned untouched.
                bool exists = project.DataServices.Any(x => x.Key.Equals(_dataService.Key));
                if (exists)
                    return project;

                IDataService hack = _dataService;
                // The result of Add is given to WithDataServices, and the project that call
                // returns replaces the input.
                var dataServices = project.DataServices.Add(hack);
                project = project.WithDataServices(dataServices);
                return project;
            }
        }
    }
}
