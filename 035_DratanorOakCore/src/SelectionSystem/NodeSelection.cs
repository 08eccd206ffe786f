/*
 * Selects a syntax node by its path; as a record, it compares by value through that path.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed record NodeSelection(ISyntaxNodePath NodePath);
