/*
 * Label calculation that shows the change between two levels as a signed percent. It takes the
 * level pair from LabelCalculationModule.CalculateLevelDifference, subtracts From from To, and
 * renders the difference with the pair's localization and text style. When no pair is available,
 * it returns the module's NOT_AVAILABLE text instead.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class LevelDifferenceLabelPercentCalculation : ILabelCalculation {
    private LevelDifferenceLabelPercentCalculation() { }

    /// <summary>
    /// Each read builds a new instance; Equals and GetHashCode treat all instances as one.
    /// </summary>
    public static LevelDifferenceLabelPercentCalculation Instance => new LevelDifferenceLabelPercentCalculation();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations) {
        var calculation = LabelCalculationModule.CalculateLevelDifference(path, ambientContext, properties, calculations);

        if (calculation is null) {
            return LabelCalculationModule.NOT_AVAILABLE;
        }

        // E.g. From 0.40 and To 0.25 give -0.15, and the sign stays in the value for the signed
        // percent format.
        var difference = calculation.To - calculation.From;

        // Only the localization info is kept from the pair's format; its number format is
        // replaced.
        var formatting = CompositeNumberFormat.CreateSignedPercent(calculation.Format.NumberFormat.LocalizationInfo);

        return Text.FromInline(new NumberRun(new Number(difference, formatting), calculation.Format.TextStyle));
    }

    public override bool Equals(object? obj) {
        return obj is LevelDifferenceLabelPercentCalculation;
    }

    public override int GetHashCode() {
        // Constant hash, distinct from the percent points calculation's 1145546.
        return 1145547;
    }

    public class Serializer : CompositeSerializer<LevelDifferenceLabelPercentCalculation>
    {
        protected override void Configure()
        {
            // No members are registered, since the type has no state.
            SkipConstructor = true;
        }
    }


}
