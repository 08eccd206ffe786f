/*
 * Gives a label with the series name plus the series CAGR. If the label has no enclosing series,
 * or no CAGR can be calculated, it gives the name alone. Instances carry no state, compare equal
 * by type, and serialize no members.
 */
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SeriesNameWithSeriesCagrCalculation : ILabelCalculation
{
    public static SeriesNameWithSeriesCagrCalculation Instance => new();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var seriesName = LabelCalculationModule.GetNameForSeries(path, ambientContext);
        // Finds the nearest enclosing series, which the CAGR calculation needs.
        var seriesPath = path.GetClosest<IPlotSeriesAnnotation>();
        var seriesCagr = seriesPath is null
            ? null
            : LabelCalculationModule.CalculateSeriesCagrForSeries(seriesPath, ambientContext);

        return seriesCagr is null
            ? seriesName
            : ChartLabelModule.AppendCagr(seriesName, seriesCagr);
    }

    public override bool Equals(object obj) => obj is SeriesNameWithSeriesCagrCalculation;

    public override int GetHashCode() => 23847;

    public class Serializer : CompositeSerializer<SeriesNameWithSeriesCagrCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
