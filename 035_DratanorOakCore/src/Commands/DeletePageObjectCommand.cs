using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to delete an existing page object from the project.
/// </summary>
/// <param name="PageObjectKey">The key of the page object to delete.</param>
public sealed record DeletePageObjectCommand(PageObjectKey PageObjectKey);

/// <summary>
/// Command handler to delete an existing page object.
/// </summary>
[VisualizeProgress]
[Analytics.TrackMetric("80e89c79-95d6-4264-a9ed-2b780b5fee50")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeletePageObjectCommand, ICommandContext>))]
public sealed class DeletePageObjectCommandHandler(IDataBroker DataBroker) : ICommandHandler<DeletePageObjectCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(DeletePageObjectCommand command, ICommandContext ctx)
    {
        // Linked data is dropped before the object leaves the project.
        DataBroker.RemoveData(command.PageObjectKey);
        ctx.Run(new RemovePageObjectProcess(command.PageObjectKey));
        // Deselecting after removal keeps the selection from holding the key of an object no
        // longer in the project.
        ctx.Run(new DeselectPageObjectProcess(command.PageObjectKey));
    }
}
