/*
 * Label text for scatter points. It finds the closest scatter data point on the label's path,
 * takes that point's Label mode and fetches the data that mode selects. A missing point or missing
 * data gives empty text. Instance creates a new object on each access, but type-only equality and
 * a constant hash make them all equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class ScatterPointLabelCalculation : ILabelCalculation
{
    public static ScatterPointLabelCalculation Instance => new ScatterPointLabelCalculation();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var scatterDatapointPath = path.GetClosest<ScatterDataPointAnnotation>();
        if( scatterDatapointPath is null ) return Text.Empty;

        var mode = scatterDatapointPath.Annotation.Label;
        // The mode comes from the data point node, but the data is read at the label's own path.
        var label = DataPointer.GetData(path, ambientContext, mode);

        if( label is null ) return Text.Empty;

        return label;
    }

    public override bool Equals(object? obj) => obj is ScatterPointLabelCalculation;
    public override int GetHashCode() => 59;

    public class Serializer : CompositeSerializer<ScatterPointLabelCalculation>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
        }
    }
}
