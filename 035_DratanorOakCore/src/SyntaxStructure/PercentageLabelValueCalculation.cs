/*
 * Labels a data point with only the percentage change of its level difference. It follows the same
 * steps as the percentage-and-absolute-value label, but it returns empty text when no difference
 * is available and leaves out the absolute value.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;


public sealed class PercentageLabelValueCalculation : ILabelCalculation
{
    public static PercentageLabelValueCalculation Instance => new PercentageLabelValueCalculation();

    private PercentageLabelValueCalculation()
    {
    }

    
    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var change = LabelCalculationModule.CalculateLevelDifference(path, ambientContext, properties, calculations);
        if (change is null)
        {
            return Text.Empty;
        }
        // A change from a base near zero has no finite percentage, so the module's fixed from-zero
        // text is returned instead.
        if (change.From.IsCloseTo(0))
        {
            return LabelCalculationModule.PERCENT_FROM_ZERO;
        }
        var changeRun = LabelCalculationModule.GetPercentNumberRun(change);
        return Text.FromInline(changeRun);
    }

    public override bool Equals(object? obj)
    {
        // The class is stateless, so any two instances are equal and share the constant hash.
        return obj is PercentageLabelValueCalculation;
    }

    public override int GetHashCode()
    {
        return 21;
    }

    public sealed class Serializer : CompositeSerializer<PercentageLabelValueCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
