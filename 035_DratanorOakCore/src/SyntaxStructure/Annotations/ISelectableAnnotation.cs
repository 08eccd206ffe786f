namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A node that can be selected on its own in the page object.
/// </summary>
public interface ISelectableAnnotation : ISyntaxNodeAnnotation
{
}
