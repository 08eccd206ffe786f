namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A plot whose series stack on one another.
/// </summary>
public interface IStackedPlotSyntaxAnnotation : ICategoricalPlotSyntaxAnnotation
{
}
