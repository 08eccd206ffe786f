namespace Dratanor.Oak.Core.Rendering
{
	using System.Collections.Immutable;
	using Dratanor.Library.Geometry;
	using Dratanor.Oak.Core.SyntaxStructure;

	/// <summary>
	/// Immutable render object identifying a single category's kite region inside a
	/// multi-category <see cref="RadarGizmoRun"/>.
	/// <para>
	/// <see cref="ClippedKite"/> is the clipped polygon outline of the category's kite.
	/// </para>
	/// <para>
	/// <see cref="ClippedHalfEdges"/> is the clipped per-half-edge outline geometry of the kite.
	/// </para>
	/// </summary>
	public sealed record RadarGizmoCategory(
		ISyntaxNodePath NodePath,
		ImmutableArray<Point> ClippedKite,
		ImmutableArray<ImmutableArray<Point>> ClippedHalfEdges,
		bool FillHitVisible,
		bool OutlineHitVisible,
		double OutlineThickness);
}
