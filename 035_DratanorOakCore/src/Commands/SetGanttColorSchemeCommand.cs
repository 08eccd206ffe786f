/*
 * Applies a color scheme to one Gantt object. The command is a plain class holding the scheme
 * pointer, the resolver and the target key, all set once in the constructor and read-only
 * afterwards. The handler passes the pointer and the resolver to a color-scheme process, wraps
 * that in a page-object change process found by PageObjectKey, and runs it through the context.
 */
using Dratanor.Analytics;
using Dratanor.Library;
using Dratanor.Data.Infrastructure;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Foundation;
using Dratanor.Elements.Primitives;
using Dratanor.Elements;
using Dratanor.Oak.Core.Modification.Styling;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;


namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Unlike the record commands beside it, this is a class, so two instances holding equal values do
/// not compare equal.
/// </summary>
public sealed class SetGanttColorSchemeCommand
{
    public SetGanttColorSchemeCommand(
        IColorSchemePointer color,
        PageObjectKey pageObjectKey,
        IColorSchemeResolver colorSchemeResolver)
    {
        Color = color;
        PageObjectKey = pageObjectKey;
        ColorSchemeResolver = colorSchemeResolver;
    }

    public IColorSchemePointer Color { get; }
    public IColorSchemeResolver ColorSchemeResolver { get; }
    public PageObjectKey PageObjectKey { get; }
}

[TrackMetric("E6D1527D-851C-462A-AA1B-2CBED2849FAE")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttColorSchemeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttColorSchemeCommandHandler : ICommandHandler<SetGanttColorSchemeCommand, ICommandContext>
{
    public void Execute(SetGanttColorSchemeCommand command, ICommandContext ctx)
    {
        ctx.Run(ProjectProcesses.ChangePageObjectProcess.Create<GanttObject>(
            command.PageObjectKey,
            new SetGanttObjectColorSchemeProcess(command.Color, command.ColorSchemeResolver)));
    }
}
