/*
 * Applies a data text style, chosen by mode, to one styling target in a plot definition's static
 * style. The work is delegated to NodePathStyleModule.ApplyDataTextStyle.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetPlotDefinitionStaticTextStyleProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly IStaticCustomizationTarget _target;
    private readonly TextStyleSetMode _textStyleMode;

    public SetPlotDefinitionStaticTextStyleProcess(IStaticCustomizationTarget target, TextStyleSetMode textStyleMode)
    {
        _target = target;
        _textStyleMode = textStyleMode;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Definitions without a static style are returned unchanged, since there is no style to
        // pass to the module.
        if (input is not IStaticStylePlotDefinition plotDefinition)
        {
            return input;
        }

        var style = NodePathStyleModule.ApplyDataTextStyle(plotDefinition.Style, _target, _textStyleMode);

        return plotDefinition.WithStyle(style);
    }
}
