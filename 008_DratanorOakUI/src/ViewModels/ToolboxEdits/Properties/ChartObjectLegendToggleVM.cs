/*
 * Toggles the legends of one chart's plot. Set keeps the page object and plot definition keys and
 * then hands the page object key to the base. The state is read from the whole project's
 * references to the plot definition, and switching bakes a ChangeChartLegendsCommand that adds
 * legends or deletes them.
 */
using System.Linq;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

/// <summary>
/// Adds or deletes the legends of a chart's plot. The toggle is on while any legend refers to the
/// plot, as the chart's context menu checks it.
/// </summary>
public sealed class ChartObjectLegendToggleVM : FloaterToggleVM<IPlotPageObjectResult>, IInjectableViewModel
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly IResultInspector _resultInspector;
    /// <summary>
    /// Both keys stay null until Set; the state then reads as undetermined and clicks are ignored.
    /// </summary>
    private PageObjectKey? _pageObjectKey;
    private PlotDefinitionKey? _plotDefinitionKey;

    public ChartObjectLegendToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
        : base(resultInspector)
    {
        _resultInspector = resultInspector;
        _commands = commands;

        TooltipDisabled = "Add legend";
        TooltipEnabled = "Remove legend";
    }

    /// <summary>
    /// Switching off deletes the plot's legends, and switching on adds them, with delete set to
    /// false.
    /// </summary>
    protected override void ExecuteDisabled() => ChangeLegends(delete: true);

    protected override void ExecuteEnabled() => ChangeLegends(delete: false);

    public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
    {
        _pageObjectKey = pageObjectKey;
        _plotDefinitionKey = plotDefinitionKey;

        Set(pageObjectKey);
    }

    protected override bool? UpdateState(IPlotPageObjectResult plotPageObjectResult)
    {
        if (_plotDefinitionKey == null)
        {
            return null;
        }

        // The passed result is not used; any reference to the plot definition anywhere in the
        // project turns the toggle on.
        return _resultInspector.GetProject().FindPlotDefinitionReferences(_plotDefinitionKey.Value).Any();
    }

    private void ChangeLegends(bool delete)
    {
        if (_pageObjectKey == null || _plotDefinitionKey == null)
        {
            return;
        }

        _commands.Bake(new ChangeChartLegendsCommand(_pageObjectKey.Value, _plotDefinitionKey.Value, delete)).Execute();
    }
}
