/*
 * Label calculation that produces a series' radar share text by passing all of its inputs to
 * LabelCalculationModule.GetRadarSharePercentForSeries. It is a singleton behind a private
 * constructor. Because the serializer skips the constructor, a deserialized object may not be
 * Instance, but type-only equality and a constant hash still make it equal to Instance.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RadarShareOfCategoryMaxLabelCalculation : ILabelCalculation
{
    public static RadarShareOfCategoryMaxLabelCalculation Instance { get; } = new RadarShareOfCategoryMaxLabelCalculation();

    private RadarShareOfCategoryMaxLabelCalculation()
    {
    }

    public Text Calculate(SyntaxNodePath<Annotations.ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return Modules.LabelCalculationModule.GetRadarSharePercentForSeries(path, ambientContext, properties, calculations);
    }

    public override bool Equals(object? obj) => obj is RadarShareOfCategoryMaxLabelCalculation;
    public override int GetHashCode() => 197;

    public sealed class Serializer : CompositeSerializer<RadarShareOfCategoryMaxLabelCalculation>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
        }
    }
}
