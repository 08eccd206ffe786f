namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// Annotation of a label node: a text that shows data, a name or a calculated value.
/// </summary>
public interface ILabelAnnotation : ISyntaxNodeAnnotation
{
}
