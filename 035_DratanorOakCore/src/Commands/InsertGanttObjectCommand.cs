using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Inserts a Gantt chart object on the active page, at the position (an empty position leaves it
/// to the placement); the window's command container enables it.
/// </summary>
public sealed record InsertGanttObjectCommand(IPositionDefinition Position);

/// <summary>
/// A new Gantt chart from the Gantt template factory, in the project's multi-colour scheme, placed
/// as a chart is.
/// </summary>
[VisualizeProgress]
[HasActivePage]
public sealed class InsertGanttObjectCommandHandler(
    IGanttObjectTemplateFactory GanttObjectTemplateFactory,
    IDefaultColorSchemeResolver DefaultColorSchemeResolver,
    IResultInspector ResultInspector,
    IUniqueCloner<IPageObject> PageObjectUniqueCloner
) : ICommandHandler<InsertGanttObjectCommand, ICommandContext> {
    public void Execute(InsertGanttObjectCommand command, ICommandContext ctx) {
        IPageObject gantt = GanttObjectTemplateFactory
            .Create(DefaultColorSchemeResolver.GetDefaultMultiColorScheme(ResultInspector.GetProject()))
            .GetUniqueClone(PageObjectUniqueCloner)
            .WithPosition(command.Position);

        ctx.Execute(new PlacePageObjectCommand(gantt, Maybe<IDataService>.Empty));
    }
}
