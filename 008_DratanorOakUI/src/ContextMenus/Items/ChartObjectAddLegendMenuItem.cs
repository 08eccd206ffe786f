/*
 * Builds the "Legend" entry of a chart object's context menu as a checkable item. Checking it runs
 * a command that adds legends for the chart's plot definition, and unchecking it runs a command
 * that deletes them. The check mark follows whether the current project still holds any reference
 * to that plot definition.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
  public sealed class ChartObjectAddLegendMenuItem : IContextMenuItem
  {
    readonly ChartObject _chartObject;
    readonly IUIManager _uiManager;

    public ChartObjectAddLegendMenuItem(ChartObject chartObject, IUIManager uiManager)
    {
      _chartObject = chartObject ?? throw new ArgumentNullException(nameof(chartObject));
      _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
    }

    public object CreateMenuItem()
    {
      return new CheckableExtendedContextMenuItem(CreateViewModel())
      {
        Header = "Legend"
      };
    }

    /// <summary>
    /// The entry's check state with the commands that add and remove the legend.
    /// </summary>
    public CheckableItemVM CreateViewModel()
    {
      var commandRaw = new ChangeChartLegendsCommand(_chartObject.Key, _chartObject.Structure.PlotDefinition.Key, false);
      // Both commands go through the UI manager's stateful handler container via Bake. The
      // adapters below wrap the baked commands, not the raw ones.
      var command = _uiManager.StatefulCommandHandlerContainer.Bake(commandRaw);
      var deleteCommandRaw = new DeleteChartLegendsCommand(_chartObject.Structure.PlotDefinition.Key);
      var deleteCommand = _uiManager.StatefulCommandHandlerContainer.Bake(deleteCommandRaw);
      // The check-state callback subscribes to the session pipeline. StartWith replays the last
      // result first, so the state is right as soon as the callback subscribes. Each later
      // pipeline result then re-runs the plot-definition reference lookup and pushes true or false
      // to the callback.
      return new CheckableItemVM(new StatefulCommandAdapter(command), new StatefulCommandAdapter(deleteCommand), x => _uiManager.Session.Pipeline.StartWith(_uiManager.Session.Pipeline.LastResult).Select(_ => _.Project.FindPlotDefinitionReferences(_chartObject.Structure.PlotDefinition.Key).Any()).Subscribe(x));
    }
  }
}
