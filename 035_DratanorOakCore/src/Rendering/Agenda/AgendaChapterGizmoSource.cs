using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering.Agenda;

/// <summary>
/// Represents an <see cref="Analytics.SyntaxStructure.Adaptation.IAgenda"/> chapter <see cref="INodeGizmoSource"/>.
/// </summary>
/// <param name="NodePath">Associated syntax node path.</param>
public sealed record AgendaChapterGizmoSource(ISyntaxNodePath NodePath, bool IsActive) : INodeGizmoSource;
