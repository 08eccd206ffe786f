/*
 * Replaces the data held by one data service of a project. The handler wraps the command's key and
 * data in a private process and runs it through the command context. That process finds the
 * service by key and builds a new service through InjectNewDataIntoDataServiceProcess. It then
 * swaps the new service into the project's data service list and returns the resulting project.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

using InjectNewDataIntoDataServiceProcess = Dratanor.Oak.Core.Processes.DataServiceProcesses.InjectNewDataIntoDataServiceProcess;

public sealed record SetDataServiceDataCommand(DataServiceKey DataServiceKey, IData Data);

[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetDataServiceDataCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetDataServiceDataCommandHandler : ICommandHandler<SetDataServiceDataCommand, ICommandContext>
{
    public void Execute(SetDataServiceDataCommand command, ICommandContext ctx)
    {
        Process process = new(command.DataServiceKey, command.Data);
        ctx.Run(process);
    }

    private class Process : IProcess<Project, Project>
    {
        private readonly IData _data;
        private readonly DataServiceKey _dataServiceKey;

        public Process(DataServiceKey dataServiceKey, IData data)
        {
            _dataServiceKey = dataServiceKey;
            // Null data fails here, when the handler builds the process, before anything is run.
            _data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public Project Resolve(Project project)
        {
            // Only the first service whose key matches is used.
            IDataService? dataService = project.DataServices.FirstOrDefault(x => x.Key == _dataServiceKey);
            // An unknown key returns the project unchanged instead of failing.
            if(dataService is null)
                return project;

            InjectNewDataIntoDataServiceProcess process = new(_data);
            IDataService newDataService = process.Resolve(dataService);

            // Replace returns a new immutable array with the matched service swapped in place,
            // keeping the other entries and their order.
            ImmutableArray<IDataService> dataServices = project.DataServices.Replace(dataService, newDataService);
            return project.WithDataServices(dataServices);
        }
    }
}
