namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A horizontal or vertical border between table cells.
/// </summary>
public interface IBorderAnnotation : ISyntaxNodeAnnotation
{
}
