namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A plot laid out along categories.
/// </summary>
public interface ICategoricalPlotSyntaxAnnotation : IPlotSyntaxAnnotation
{
}
