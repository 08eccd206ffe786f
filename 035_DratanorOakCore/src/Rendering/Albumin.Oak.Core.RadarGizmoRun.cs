namespace Dratanor.Oak.Core.Rendering
{
	using System.Collections.Immutable;
	using Dratanor.Library.Geometry;
	using global::Grunt.Chromatics;

	/// <summary>
	/// Immutable render object carrying one series run of the polar radar plotter: its
	/// vertices, clipped fill and outline geometry, colors, hit visibility and ordering.
	/// A default <see cref="Categories"/> array is normalised to an empty one.
	/// </summary>
	public sealed record RadarGizmoRun(
		int SeriesIndex,
		bool IsClosedRun,
		ImmutableArray<RadarGizmoVertex> Vertices,
		ImmutableArray<Point> ClippedFill,
		ImmutableArray<ImmutableArray<Point>> ClippedOutlineFigures,
		Color FillColor,
		Color OutlineColor,
		bool FillHitVisible,
		bool OutlineHitVisible,
		double OutlineThickness,
		int FillZOrder,
		int OutlineZOrder,
		int PaintOrder,
		ImmutableArray<RadarGizmoCategory> Categories = default)
	{
		/// <summary>
		/// The positional parameter is shadowed by this property, so a default (uninitialised)
		/// array passed or omitted becomes empty here; readers can enumerate Categories without an
		/// IsDefault check, which would otherwise throw.
		/// </summary>
		public ImmutableArray<RadarGizmoCategory> Categories { get; init; } =
			Categories.IsDefault ? ImmutableArray<RadarGizmoCategory>.Empty : Categories;
	}
}
