/*
 * Handles an insert-page-object command. A data-driven object is first rebound to the supplied
 * data service's key, and any resources are merged into the project. The object is then inserted
 * with the positioning service and optionally selected. Execution data built from the command is
 * returned for metrics.
 */
using Dratanor.Analytics;
using Dratanor.Library;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands
{
  [VisualizeProgress]
  [TrackMetric("330f2a59-7db8-4d54-a65d-0a2b35fe70be")]
  [HasValidLicense]
  [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertPageObjectCommand, ICommandContext>), false, "CommandHandlers", null)]
  public sealed class InsertPageObjectCommandHandler : ICommandHandler<InsertPageObjectCommand, ICommandContext>, ITrackMetricsCommandHandler<InsertPageObjectCommand, ICommandContext>
  {
    private IPageObjectPositioning pageObjectPositioning;
    private IPlotDefinitionInspector plotDefinitionInspector;

    public InsertPageObjectCommandHandler(IPageObjectPositioning PageObjectPositioning, IPlotDefinitionInspector PlotDefinitionInspector)
    {
      pageObjectPositioning = PageObjectPositioning;
      plotDefinitionInspector = PlotDefinitionInspector;
    }

    /// <summary>
    /// The plain handler interface forwards to the public Execute and discards the returned
    /// execution data.
    /// </summary>
    void ICommandHandler<InsertPageObjectCommand, ICommandContext>.Execute(InsertPageObjectCommand command, ICommandContext ctx) => Execute(command, ctx);

    public CommandExecutionData Execute(InsertPageObjectCommand command, ICommandContext ctx)
    {
      IPageObject po = command.PageObject;

      var ds = command.DataService;

      // Rebinding happens only when the object is data-driven and a service is present; otherwise
      // the object is inserted unchanged.
      if(po is IDataDrivenPageObject dso && ds.HasValue)
      {
        po = dso.WithDataSourceKey(ds.Value.Key);
      }

      if(!command.Resources.IsEmpty)
      {
        // Resources are merged before the insert runs, and this step is skipped when the array is
        // empty.
        ctx.Run(new MergeMissingResourcesProcess(command.Resources));
      }

      ctx.Run(new InsertPageObjectProcess(command.PageKey, po, ds, pageObjectPositioning));

      if(command.SelectPageObject)
      {
        // Selection uses the possibly rebound object, not the one held by the command.
        ctx.Execute(new SelectPageObjectCommand(po));
      }

      return CreateCommandExecutionData(command);
    }

    private CommandExecutionData CreateCommandExecutionData(InsertPageObjectCommand command)
    {
      // Metric values come from the object as given in the command, before any rebinding.
      var result = CommandExecutionData.Create().WithValue("ProductCategory", command.PageObject.Name);

      if (command.PageObject is ChartObject chartObject)
      {
        string chartType = PlotTypeModule.GetChartTypeFromPlotType(plotDefinitionInspector.ResolvePlotType(chartObject.Structure.PlotDefinition.Key));
        // The chart type is recorded only when the resolved plot type maps to a non-null name.
        if (chartType != null)
        {
          result = result.WithValue("ChartType", chartType);
        }
      }

      return result;
    }
  }
}
