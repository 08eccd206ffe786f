/*
 * Sets the font weight for one static customization target in a chart whose plot definition has a
 * static style. The weight is pushed onto the style's existing font weight collection for that
 * target. The new style is set on the plot definition, which then replaces the one in the chart's
 * structure. A null target makes the constructor throw.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetChartObjectStaticFontWeightProcess : IProcess<ChartObject, ChartObject>
{
    public SetChartObjectStaticFontWeightProcess(FontWeight fontWeight, IStaticCustomizationTarget target)
    {
        FontWeight = fontWeight;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public FontWeight FontWeight { get; }
    public IStaticCustomizationTarget Target { get; }

    public ChartObject Resolve(ChartObject input)
    {
        // Plots without a static style have nothing to customize and are returned unchanged.
        if (input.Structure.PlotDefinition is not IStaticStylePlotDefinition plotDefinition)
            return input;

        // The existing FontWeight collection is the base of the push, so the new weight is added
        // onto it rather than replacing the collection.
        var style = plotDefinition.Style.WithFontWeight(plotDefinition.Style.FontWeight.Push(Target, new ActualFontWeightValue(FontWeight)));
        return input.WithStructure(input.Structure.WithPlotDefinition(plotDefinition.WithStyle(style)));
    }
}
