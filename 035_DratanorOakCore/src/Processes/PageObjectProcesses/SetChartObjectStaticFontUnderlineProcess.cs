/*
 * Sets the underline flag for one static customization target in a chart whose plot definition has
 * a static style. The value is pushed onto the style's existing underline collection for that
 * target. The updated style goes onto the plot definition, and that definition replaces the one in
 * the chart's structure. The constructor rejects a null target.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetChartObjectStaticFontUnderlineProcess : IProcess<ChartObject, ChartObject>
{
    public SetChartObjectStaticFontUnderlineProcess(bool fontUnderline, IStaticCustomizationTarget target)
    {
        FontUnderline = fontUnderline;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public bool FontUnderline { get; }
    public IStaticCustomizationTarget Target { get; }

    public ChartObject Resolve(ChartObject input)
    {
        // Plots without a static style have nothing to customize and are returned unchanged.
        if (input.Structure.PlotDefinition is not IStaticStylePlotDefinition plotDefinition)
            return input;

        // The push starts from the current FontUnderline collection, so the new flag is added onto
        // it instead of replacing the collection.
        var style = plotDefinition.Style.WithFontUnderline(plotDefinition.Style.FontUnderline.Push(Target, new ActualFontUnderlineValue(FontUnderline)));
        return input.WithStructure(input.Structure.WithPlotDefinition(plotDefinition.WithStyle(style)));
    }
}
