namespace Dratanor.Oak.Core.SyntaxStructure.Values;

/// <summary>
/// The pattern a fill is drawn with: solid or hatched.
/// </summary>
public interface IPattern
{
}
