namespace Dratanor.Oak.Core.Rendering
{
	using Dratanor.Library.Geometry;
	using Dratanor.Oak.Core.Enums;
	using Dratanor.Oak.Core.SyntaxStructure;

	/// <summary>
	/// Immutable render vertex for one polar plotter marker dot, carrying its position,
	/// marker shape and size, a per-vertex <see cref="IsMandatoryDot"/> flag, suppression
	/// state and ordering.
	/// </summary>
	public sealed record RadarGizmoVertex(
		Point Position,
		ISyntaxNodePath NodePath,
		MarkerKind MarkerKind,
		double MarkerWidth,
		double MarkerHeight,
		bool IsMandatoryDot,
		bool IsSuppressed,
		int MarkerZOrder,
		int PaintOrder);
}
