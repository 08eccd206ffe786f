/*
 * Gives a label that merges the series name with the series' data value. Instances carry no state
 * and compare equal by type. Serialization writes no members.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SeriesNameWithActualValueLabelCalculation : ILabelCalculation
{
    public static SeriesNameWithActualValueLabelCalculation Instance => new SeriesNameWithActualValueLabelCalculation();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var seriesName = LabelCalculationModule.GetNameForSeries(path, ambientContext);
        // Uses the series' own data, not a percent or total.
        var seriesValue = LabelCalculationModule.GetDataForSeries(path, ambientContext, properties, calculations);
        return TextExtensions.Merge(seriesName, seriesValue);
    }

    public override bool Equals(object obj) => obj is SeriesNameWithActualValueLabelCalculation;
    public override int GetHashCode() => 1147;

    public class Serializer : CompositeSerializer<SeriesNameWithActualValueLabelCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
