/*
 * Builds a two-line label from the level difference computed by LabelCalculationModule: the
 * percentage change first, then the absolute value in parentheses below it. Missing differences
 * and changes that start from zero produce fixed texts instead of numbers. The class has no state,
 * so every instance equals every other and all share one hash.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;


public sealed class PercentageAndAbsoluteValueLabelValueCalculation : ILabelCalculation
{
    public static PercentageAndAbsoluteValueLabelValueCalculation Instance => new PercentageAndAbsoluteValueLabelValueCalculation();

    private PercentageAndAbsoluteValueLabelValueCalculation()
    {
    }

    
    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var change = LabelCalculationModule.CalculateLevelDifference(path, ambientContext, properties, calculations);
        if (change is null)
        {
            return LabelCalculationModule.NOT_AVAILABLE;
        }
        // A change from a base near zero has no finite percentage, so the fixed from-zero text is
        // shown instead.
        if (change.From.IsCloseTo(0))
        {
            return LabelCalculationModule.PERCENT_FROM_ZERO;
        }
        var labelRun = LabelCalculationModule.GetValueNumberRun(change);
        var changeRun = LabelCalculationModule.GetPercentNumberRun(change);
        // labelRun holds the value and changeRun the percent, so the percent comes first and the
        // value sits in parentheses on the second line.
        return Text.FromInlines([ changeRun, new LineBreak(), TextRun.FromString("("), labelRun, TextRun.FromString(")")]);
    }

    public override bool Equals(object? obj)
    {
        return obj is PercentageAndAbsoluteValueLabelValueCalculation;
    }

    public override int GetHashCode()
    {
        return 654;
    }

    public sealed class Serializer : CompositeSerializer<PercentageAndAbsoluteValueLabelValueCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
