/*
 * Toggles smooth against straight lines for one plot definition inside a chart page object. The
 * base toggle watches the page object's results and asks UpdateState for a state. That state is
 * on, off, or null, where null means the toggle has no meaningful state. Set must be called with
 * both keys before a click can do anything. A click bakes a smooth line command for the stored
 * plot.
 */
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

/// <summary>
/// Toggles smooth lines on the line plot of a chart; a plot without lines has no state.
/// </summary>
public sealed class SmoothLineToggleVM : FloaterToggleVM<IPlotPageObjectResult>, IInjectableViewModel
{
    private readonly IStatefulCommandHandlerContainer _commands;
    /// <summary>
    /// Stays null until Set is called; while it is null, clicks do nothing and no plot definition
    /// matches.
    /// </summary>
    private PlotDefinitionKey? _plotDefinitionKey;

    public SmoothLineToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
        : base(resultInspector)
    {
        _commands = commands;

        TooltipDisabled = "Smooth lines";
        TooltipEnabled = "Straight lines";
    }

    protected override void ExecuteDisabled() => SetSmoothLines(false);

    protected override void ExecuteEnabled() => SetSmoothLines(true);

    public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
    {
        // The plot key is stored before the base is given the page object, because UpdateState
        // filters by it.
        _plotDefinitionKey = plotDefinitionKey;

        Set(pageObjectKey);
    }

    protected override bool? UpdateState(IPlotPageObjectResult plotPageObjectResult)
    {
        // Picks the plot definition whose key equals the stored one; if none matches, the toggle
        // has no state.
        var plotDefinitionResult = plotPageObjectResult.PlotDefinitions.MaybeExclusive(x => x.PlotDefinitionKey == _plotDefinitionKey);

        if (plotDefinitionResult.None)
        {
            return null;
        }

        // A plot that is not a line plot also yields null, and a line plot yields its
        // UseSmoothLines flag.
        return (plotDefinitionResult.Value.PlotDefinition as ILinePlotDefinition)?.UseSmoothLines;
    }

    private void SetSmoothLines(bool useSmoothLines)
    {
        if (_plotDefinitionKey == null)
        {
            return;
        }

        _commands.Bake(new SetPlotDefinitionSmoothLineCommand(useSmoothLines, _plotDefinitionKey.Value)).Execute();
    }
}
