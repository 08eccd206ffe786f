using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

/// <summary>
/// Toggles the chart's vertical value axis, taken to be the first value-axis setting of the
/// chosen plot definition.
/// </summary>
public sealed class VerticalValueAxisToggleVM : FloaterToggleVM<IPlotPageObjectResult>, IInjectableViewModel
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private PlotDefinitionKey? _plotDefinitionKey;
    private ValueAxisKey? _valueAxisKey;

    public VerticalValueAxisToggleVM(
        IResultInspector resultInspector,
        IStatefulCommandHandlerContainer commands)
        : base(resultInspector)
    {
        _commands = commands;

        TooltipDisabled = "Add vertical axis";
        TooltipEnabled = "Remove vertical axis";
    }

    private bool IsValueAxisVisible(ISyntaxPackageResult package, ValueAxisKey valueAxisKey)
    {
        return package.IsValueAxisVisible(valueAxisKey);
    }

    /// <summary>
    /// Both commands need the axis key found by UpdateState. Before a successful update they do
    /// nothing.
    /// </summary>
    protected override void ExecuteDisabled()
    {
        if (_plotDefinitionKey == null)
        {
            return;
        }

        if (_valueAxisKey == null)
        {
            return;
        }

        _commands.Bake(new DeleteValueAxisCommand(_plotDefinitionKey.Value, _valueAxisKey.Value)).Execute();
    }

    protected override void ExecuteEnabled()
    {
        if (_plotDefinitionKey == null)
        {
            return;
        }

        if (_valueAxisKey == null)
        {
            return;
        }

        _commands.Bake(new ShowValueAxisCommand(_plotDefinitionKey.Value, _valueAxisKey.Value)).Execute();
    }

    public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
    {
        _plotDefinitionKey = plotDefinitionKey;

        Set(pageObjectKey);
    }

    protected override bool? UpdateState(IPlotPageObjectResult plotPageObjectResult)
    {
        // Null state when the page object has no single plot definition with this key.
        var plotDefinitionResult = plotPageObjectResult.PlotDefinitions.MaybeExclusive(x => x.PlotDefinitionKey == _plotDefinitionKey);

        if (plotDefinitionResult.None)
        {
            return null;
        }

        var valueAxisSettings = plotDefinitionResult.Value.PlotDefinition.ValueAxisSettings;

        // The vertical axis is the first one, as the horizontal one is the second.
        if (valueAxisSettings.Length < 1)
        {
            // The key is cleared, so a stale axis from an earlier update cannot be deleted or
            // shown.
            _valueAxisKey = null;

            return null;
        }

        ValueAxisSettings vas = valueAxisSettings[0];

        _valueAxisKey = vas.Key;

        return IsValueAxisVisible(plotPageObjectResult.Package, vas.Key);
    }
}
