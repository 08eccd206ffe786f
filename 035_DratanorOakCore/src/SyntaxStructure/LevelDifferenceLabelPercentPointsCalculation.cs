/*
 * Label calculation that shows the change between two levels in percent points. It takes the level
 * pair from LabelCalculationModule.CalculateLevelDifference, subtracts From from To, and renders
 * the difference with the pair's localization and text style. When no pair is available, it
 * returns the module's NOT_AVAILABLE text.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class LevelDifferenceLabelPercentPointsCalculation : ILabelCalculation {
    private LevelDifferenceLabelPercentPointsCalculation() { }

    /// <summary>
    /// Each read builds a new instance; Equals and GetHashCode treat all instances as one.
    /// </summary>
    public static LevelDifferenceLabelPercentPointsCalculation Instance => new LevelDifferenceLabelPercentPointsCalculation();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations) {
        var calculation = LabelCalculationModule.CalculateLevelDifference(path, ambientContext, properties, calculations);

        if (calculation is null) {
            return LabelCalculationModule.NOT_AVAILABLE;
        }

        // E.g. From 0.30 and To 0.45 give 0.15, which the percent points format then renders.
        var difference = calculation.To - calculation.From;

        // Only the localization info is kept from the pair's format; its number format is
        // replaced.
        var formatting = CompositeNumberFormat.CreatePercentPoints(calculation.Format.NumberFormat.LocalizationInfo);

        return Text.FromInline(new NumberRun(new Number(difference, formatting), calculation.Format.TextStyle));
    }

    public override bool Equals(object? obj) {
        return obj is LevelDifferenceLabelPercentPointsCalculation;
    }

    public override int GetHashCode() {
        // Constant hash, distinct from the signed percent calculation's 1145547.
        return 1145546;
    }

    public class Serializer : CompositeSerializer<LevelDifferenceLabelPercentPointsCalculation>
    {
        protected override void Configure()
        {
            // No members are registered, since the type has no state.
            SkipConstructor = true;
        }
    }


}
