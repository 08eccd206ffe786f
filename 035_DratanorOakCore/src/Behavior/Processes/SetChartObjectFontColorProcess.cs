/*
 * Sets the font colour of all text in a chart object by pushing a colour customization onto its
 * plot definition's static style. The new style is then wrapped back outward through the plot
 * definition, the chart structure and the chart object, with each With call taking the layer built
 * just before it.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetChartObjectFontColorProcess : IProcess<ChartObject, ChartObject>
{
    private readonly IColorPointer _color;

    public SetChartObjectFontColorProcess(IColorPointer color)
    {
        // A null colour is rejected here, so Resolve never has to check it.
        _color = color ?? throw new ArgumentNullException(nameof(color));
    }

    /// <summary>
    /// Charts whose plot definition has no static style keep their text as it is.
    /// </summary>
    public ChartObject Resolve(ChartObject chartObject)
    {
        if (chartObject.Structure.PlotDefinition is not IStaticStylePlotDefinition staticStylePlotDefinition)
        {
            return chartObject;
        }

        return staticStylePlotDefinition.Style.PushFontColor(new AllTextCustomizationTarget(), new ActualFontColorValue(_color))
               .Pipe(staticStylePlotDefinition.WithStyle)
               .Pipe(chartObject.Structure.WithPlotDefinition)
               .Pipe(chartObject.WithStructure);
    }
}
