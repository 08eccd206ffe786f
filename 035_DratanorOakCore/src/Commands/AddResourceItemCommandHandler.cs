/*
 * Adds a single resource item by running one process built from the command's item. Unlike the
 * page object handlers nearby, it declares no selection or license requirement.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("D19324F8-B559-487A-935E-CF13095694D0")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddResourceItemCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddResourceItemCommandHandler : ICommandHandler<AddResourceItemCommand, ICommandContext>
{
    public void Execute(AddResourceItemCommand command, ICommandContext ctx)
    {
        AddResourceItemProcess process = new AddResourceItemProcess(command.ResourceItem);
        ctx.Run(process);
    }
}
