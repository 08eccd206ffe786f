/*
 * Implemented by anything that reports which selection scope applies to it.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface ISelectionScopeHost
{
	SelectionScope SelectionScope { get; }
}
