/*
 * Sets the label font family of a chart object by pushing a font customization aimed at all labels
 * onto the LabelFontFamily setting of its static style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetChartObjectFontFamilyProcess : IProcess<ChartObject, ChartObject>
{
    private readonly FontFamilyKey _fontKey;

    public SetChartObjectFontFamilyProcess(FontFamilyKey fontKey)
    {
        _fontKey = fontKey;
    }

    public ChartObject Resolve(ChartObject chartObject)
    {
        // Charts whose plot definition has no static style come back unchanged.
        if (chartObject.Structure.PlotDefinition is not IStaticStylePlotDefinition staticStylePlotDefinition)
        {
            return chartObject;
        }

        // The colour and size processes target all text, but this customization targets all
        // labels. The pushed setting is nested back through the style, the plot definition, the
        // structure and the chart object, in that order.
        return new StaticCustomization<FontFamilyKey>(new AllLabelsCustomizationTarget(), _fontKey)
               .Pipe(staticStylePlotDefinition.Style.LabelFontFamily.Push)
               .Pipe(staticStylePlotDefinition.Style.WithLabelFontFamily)
               .Pipe(staticStylePlotDefinition.WithStyle)
               .Pipe(chartObject.Structure.WithPlotDefinition)
               .Pipe(chartObject.WithStructure);
    }
}
