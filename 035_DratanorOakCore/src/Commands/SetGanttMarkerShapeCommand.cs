/*
 * Defines the command for changing the marker shape of a Gantt customization target, along with
 * its handler. The handler wraps a marker shape process in a Gantt page object change and runs it
 * through the context.
 */
using Dratanor.Analytics;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The constructor takes shape, then target, then key. This differs from the property order below
/// and from the sibling record commands, so positional callers must follow it.
/// </summary>
public sealed class SetGanttMarkerShapeCommand(
    MarkerKind shape,
    IStaticCustomizationTarget target,
    PageObjectKey pageObjectKey)
{
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
    public MarkerKind Shape { get; } = shape;
    public IStaticCustomizationTarget Target { get; } = target;
}

[VisualizeProgress]
[TrackMetric("17E8DE0F-D97E-455D-A9AB-7E1FFF1C2988")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttMarkerShapeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttMarkerShapeCommandHandler : ICommandHandler<SetGanttMarkerShapeCommand, ICommandContext>
{
    public void Execute(SetGanttMarkerShapeCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
            command.PageObjectKey,
            new SetGanttMarkerShapeProcess(command.Target, command.Shape)));
    }
}
