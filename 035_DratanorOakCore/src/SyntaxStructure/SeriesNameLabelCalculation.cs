/*
 * Gives a label holding only the series name. Instances carry no state and compare equal by type.
 * Serialization writes no members.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SeriesNameLabelCalculation : ILabelCalculation
{
    /// <summary>
    /// Creates a new instance on each access; Equals makes them interchangeable.
    /// </summary>
    public static SeriesNameLabelCalculation Instance => new SeriesNameLabelCalculation();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return LabelCalculationModule.GetNameForSeries(path, ambientContext);
    }

    public override bool Equals(object obj) => obj is SeriesNameLabelCalculation;
    public override int GetHashCode() => 11;

    public class Serializer : CompositeSerializer<SeriesNameLabelCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
