using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering.Agenda;

/// <summary>
/// Represents an <see cref="Analytics.SyntaxStructure.Adaptation.IAgenda"/> column <see cref="INodeGizmoSource"/>.
/// </summary>
/// <param name="NodePath">Associated syntax node path.</param>
public sealed record AgendaColumnGizmoSource(ISyntaxNodePath NodePath) : INodeGizmoSource;
