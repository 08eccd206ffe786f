/*
 * Selection scope values, None (0) or Standalone (1), as reported by ISelectionScopeHost.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public enum SelectionScope
{
	None,
	Standalone
}
