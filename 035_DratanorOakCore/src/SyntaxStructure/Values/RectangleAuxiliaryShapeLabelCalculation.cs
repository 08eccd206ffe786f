/*
 * Label text for an auxiliary shape. It uses the Content of the closest auxiliary-shape text
 * annotation on the label's path, and falls back to the chart's default callout text when there is
 * no such annotation or its content is null. A record with no fields, so all instances compare
 * equal, and Instance returns a new one on each access.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed record RectangleAuxiliaryShapeLabelCalculation : ILabelCalculation
{
    public static RectangleAuxiliaryShapeLabelCalculation Instance => new RectangleAuxiliaryShapeLabelCalculation();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return path.GetClosestAnnotationOfType<IAuxiliaryShapeTextContentSyntaxAnnotation>()?.Content
               ?? Text.FromString(ChartConstants.DefaultCalloutText);
    }

    public class Serializer : CompositeSerializer<RectangleAuxiliaryShapeLabelCalculation>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
        }
    }
}
