/*
 * Sets the project's data services to the command's array as one history step, by running a nested
 * visitor process.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System.Collections.Immutable;

    using Dratanor.Data.DataServices;

    using DocumentModel;

    public sealed class SetDataservicesHistoryCommandHandler : IHistoryCommandHandler<SetDataServicesCommand>
    {
        private class Process : ProjectVisitorProcess
        {
            private readonly ImmutableArray<IDataService> _dataServices;

            public Process(ImmutableArray<IDataService> dataServices)
            {
                this._dataServices = dataServices;
            }

            protected override Project VisitProject(Project project)
            {
                // The command's array is passed to WithDataServices as a whole; the Project
                // carried on the command is not read here.
                project = project.WithDataServices(this._dataServices);

                return project;
            }
        }

        public void Execute(SetDataServicesCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.DataServices));
        }
    }
}
