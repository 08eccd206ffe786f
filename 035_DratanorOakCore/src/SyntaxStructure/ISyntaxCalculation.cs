namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A calculation over the syntax tree, local to one node or global to the tree; the key under
/// which the calculation collection keeps it.
/// </summary>
public interface ISyntaxCalculation
{
}
