/*
 * Turns the level difference from the label calculation module into a single inline label, or the
 * module's not-available text when no difference can be calculated. The class holds no state, so
 * every instance compares equal and shares one hash code.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class AbsoluteLabelValueCalculation : ILabelCalculation
{
    /// <summary>
    /// Each read creates a new object, but type-based equality makes any two instances
    /// interchangeable.
    /// </summary>
    public static AbsoluteLabelValueCalculation Instance { get { return new AbsoluteLabelValueCalculation(); } }

    private AbsoluteLabelValueCalculation() { }

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var fromToCalculation = LabelCalculationModule.CalculateLevelDifference(path, ambientContext, properties, calculations);
        if (fromToCalculation is null) return LabelCalculationModule.NOT_AVAILABLE;

        return Text.FromInline(LabelCalculationModule.GetValueNumberRun(fromToCalculation));
    }

    public override bool Equals(object? obj)
    {
        return obj is AbsoluteLabelValueCalculation;
    }

    public override int GetHashCode()
    {
        // A fixed value keeps equal instances hashing alike.
        return 20;
    }

    public sealed class Serializer : CompositeSerializer<AbsoluteLabelValueCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
