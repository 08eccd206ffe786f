using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Inserts a chart object of the plot type on the active page, at the position (an empty position
/// leaves it to the placement); the window's command container enables it.
/// </summary>
public sealed record InsertChartObjectCommand(PlotType PlotType, IPositionDefinition Position);

/// <summary>
/// The chart of a plot type as a new chart starts: the type's default definition in the project's
/// multi-colour scheme over the type's example data and data service, placed as the static chart
/// is.
/// </summary>
[VisualizeProgress]
[HasActivePage]
public sealed class InsertChartObjectCommandHandler(
    IChartExampleDataFactory ChartExampleDataFactory,
    IChartObjectTemplateFactory ChartObjectTemplateFactory,
    IDefaultColorSchemeResolver DefaultColorSchemeResolver,
    IResultInspector ResultInspector,
    IUniqueCloner<IPageObject> PageObjectUniqueCloner
) : ICommandHandler<InsertChartObjectCommand, ICommandContext> {
    public void Execute(InsertChartObjectCommand command, ICommandContext ctx) {
        IDataService dataService = ChartExampleDataFactory.CreateDataService(command.PlotType);
        var colorScheme = DefaultColorSchemeResolver.GetDefaultMultiColorScheme(ResultInspector.GetProject());

        IPageObject chart = ChartObjectTemplateFactory
            .Create(command.PlotType, colorScheme, dataService, ChartExampleDataFactory.CreateData(command.PlotType))
            .GetUniqueClone(PageObjectUniqueCloner)
            .WithPosition(command.Position);

        ctx.Execute(new PlacePageObjectCommand(chart, new Maybe<IDataService>(dataService)));
    }
}
