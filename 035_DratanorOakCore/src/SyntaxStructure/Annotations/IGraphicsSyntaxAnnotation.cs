namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A node drawn as graphics: icon, flag, shape, chevron, Harvey ball or gauge.
/// </summary>
public interface IGraphicsSyntaxAnnotation : ISyntaxNodeAnnotation
{
}
