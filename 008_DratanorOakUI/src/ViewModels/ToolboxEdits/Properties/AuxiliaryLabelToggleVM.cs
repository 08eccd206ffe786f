/*
 * Toggles the label of one auxiliary. Set records the plot definition key and builds a target for
 * that one auxiliary key, then hands the page object key to the base, which follows its results.
 * Until Set has run, the state reads as undetermined and clicks do nothing.
 */
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

/// <summary>
/// Shows or hides the label of one auxiliary of a chart's plot; it is on while the auxiliary has a
/// label.
/// </summary>
public sealed class AuxiliaryLabelToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel
{
    private readonly IStatefulCommandHandlerContainer _commands;
    /// <summary>
    /// Both stay null until Set; UpdateState and SetLabelVisibility check them before use.
    /// </summary>
    private PlotDefinitionKey? _plotDefinitionKey;
    private SingleAuxiliaryLabelCustomizationTarget? _target;

    public AuxiliaryLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
        : base(resultInspector)
    {
        _commands = commands;

        TooltipDisabled = "Add label";
        TooltipEnabled = "Remove label";
    }

    protected override void ExecuteDisabled() => SetLabelVisibility(false);

    protected override void ExecuteEnabled() => SetLabelVisibility(true);

    public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, ModifierAuxiliaryKey auxiliaryKey)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _target = new SingleAuxiliaryLabelCustomizationTarget(auxiliaryKey);

        // The fields are assigned before the base starts following the page object, so any state
        // it reads from then on already uses the new target.
        Set(pageObjectKey);
    }

    protected override bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
    {
        if (_target == null)
        {
            return null;
        }

        // On while the package holds any node matched by this auxiliary's label selector.
        return pageObjectResult.Package.FindBySelector(_target.GetSelector()).Any();
    }

    private void SetLabelVisibility(bool visible)
    {
        // A click before Set is ignored instead of baking a command with no target.
        if (_target == null || _plotDefinitionKey == null)
        {
            return;
        }

        _commands.Bake(new SetLabelVisibilityCommand(visible, _target, _plotDefinitionKey.Value)).Execute();
    }
}
