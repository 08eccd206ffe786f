/*
 * Sets the font size of all text in a chart object. It pushes a size customization onto its plot
 * definition's static style, then rebuilds the plot definition, the structure and the chart object
 * around the new style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetChartObjectFontSizeProcess : IProcess<ChartObject, ChartObject>
{
    /// <summary>
    /// Stored as given and exposed unchanged by FontSize; it is wrapped in ActualFontSizeValue only
    /// when Resolve runs.
    /// </summary>
    private readonly double _fontSize;

    public SetChartObjectFontSizeProcess(double fontSize)
    {
        _fontSize = fontSize;
    }

    public double FontSize => _fontSize;

    /// <summary>
    /// Charts whose plot definition has no static style keep their text as it is.
    /// </summary>
    public ChartObject Resolve(ChartObject chartObject)
    {
        if (chartObject.Structure.PlotDefinition is not IStaticStylePlotDefinition staticStylePlotDefinition)
        {
            return chartObject;
        }

        return staticStylePlotDefinition.Style.PushFontSize(new AllTextCustomizationTarget(), new ActualFontSizeValue(_fontSize))
               .Pipe(staticStylePlotDefinition.WithStyle)
               .Pipe(chartObject.Structure.WithPlotDefinition)
               .Pipe(chartObject.WithStructure);
    }
}
