/*
 * A label calculation that passes its inputs straight to LabelCalculationModule.GetDataForSeries
 * and returns that text unchanged. Instances carry no state, so equality is by type and the hash
 * is constant.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Implements a calculation that gets grouping or series key value.
/// </summary>
public sealed class ActualValueLabelCalculation : ILabelCalculation
{
    public static ActualValueLabelCalculation Instance
    {
        // Each read creates a new object, and Equals treats all of them as equal.
        get { return new ActualValueLabelCalculation(); }
    }

    private ActualValueLabelCalculation()
    {
    }

    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        return LabelCalculationModule.GetDataForSeries(path, ambientContext, properties, calculations);
    }

    public override bool Equals(object? obj) => obj is ActualValueLabelCalculation;

    public override int GetHashCode() => 1;

    /// <summary>
    /// De/Serializer.
    /// </summary>
    public class Serializer : CompositeSerializer<ActualValueLabelCalculation>
    {
        protected override void Configure()
        {
            // No members are registered, so the type alone identifies the value when stored.
            SkipConstructor = true;
        }
    }
}
