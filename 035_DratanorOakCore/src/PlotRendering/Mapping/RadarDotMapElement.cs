/*
 * Draws one radar data point as a fixed-size dot. Its bounding box serves as both its collision
 * primitive and its drawing rectangle. A suppressed dot reports a default box, yields no
 * primitives and renders nothing.
 */
using Grunt.Chromatics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// One plotted data point on a radar plot, drawn as a fixed-size dot.
/// </summary>
public sealed class RadarDotMapElement : IRenderableMapElement, ICollidablePlotElement
{
	/// <summary>Diameter of the dot.</summary>
	private const double c_diameter = 6.0;

	public RadarDotMapElement(
		Point location,
		RadarDataPoint dataPoint,
		Color color,
		bool isSuppressed = false,
		int zOrder = 0)
	{
		Location = location;
		DataPoint = dataPoint ?? throw new ArgumentNullException(nameof(dataPoint));
		Color = color;
		IsSuppressed = isSuppressed;
		ZOrder = zOrder;
	}

	public Color Color { get; }

	public RadarDataPoint DataPoint { get; }

	public bool IsSuppressed { get; }

	public Point Location { get; }

	public int ZOrder { get; }

	/// <summary>
	/// The 6.0 diameter is cast to 6 for both marker sides, giving bounds placed at Location.
	/// </summary>
	public Rectangle BoundingBox => IsSuppressed
		? default
		: MarkerRenderingResource.GetMarkerBounds((uint)c_diameter, (uint)c_diameter, Location);

	public Rectangle Bounds => BoundingBox;

	public IEnumerable<Rectangle> Primitives
	{
		get
		{
			if (!IsSuppressed)
				yield return BoundingBox;
		}
	}

	/// <summary>
	/// Identity comparison: two dots with equal location and data still count as distinct elements.
	/// </summary>
	public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

	public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
	{
		if (IsSuppressed) yield break;

		Rectangle rect = BoundingBox.Offset(offset);
		// A transparent zero-width pen leaves only the solid fill visible.
		yield return new EllipseArtifact(rect, ZOrder, new SolidColorBrush(Color), Pen.Create(Colors.Transparent, 0.0));
	}
}
