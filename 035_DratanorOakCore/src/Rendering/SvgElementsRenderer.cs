/*
 * Turns a sequence of render artifacts into an SVG document, either as a string or written to a
 * stream or file. RenderClippedToString writes the svg root with a viewBox taken from the bounds,
 * has the per-thread SvgRendererDefinitions emit the shared definitions, and then sends each
 * artifact through AppendArtifact to a shape-specific writer that appends one element with an
 * inline style. Elements for images, paths, hatch fills and text fonts refer to definitions by id,
 * so they only resolve because the definitions are built from the same artifacts first. The
 * thread-static builder and definitions are reused across calls on one thread and cleared after
 * each document. Text is written at four times its size inside a 0.25 scale transform.
 */
using System.IO;
using Dratanor.Diagnostics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Modules;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text.Results;
using Dratanor.Elements.VectorPath;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;
using System.Collections.Immutable;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Dratanor.Oak.Core.Rendering;

public sealed class SvgElementsRenderer : ISvgElementsRenderer
{
	/// <summary>
	/// SVG needs a dot as decimal separator whatever the current culture is, so every number
	/// formatted through Geometry uses this format; for example 1.23456 becomes "1.2346" and 2.0
	/// becomes "2".
	/// </summary>
	private static readonly NumberFormatInfo s_svgNumberFormat = new()
	{
		NumberDecimalSeparator = "."
	};

	/// <summary>
	/// Tolerance used with IsCloseTo to treat thicknesses, rotations and angles as zero.
	/// </summary>
	private const double c_minValue = 0.0001;
	/// <summary>
	/// Text glyph sizes and the horizontal offsets written inside a text element are in coordinates
	/// four times larger than the document, because the text element is scaled by FONT_SCALE; 4.0
	/// times 0.25 brings them back to document units.
	/// </summary>
	public const double FONT_SIZE_FACTOR = 4.0;
	public const double FONT_SCALE = 0.25;

	/// <summary>
	/// One definitions object per thread, created lazily in RenderClippedToString; the static
	/// render methods reach it with the null-forgiving operator, so they may only run inside that
	/// method after it has been assigned.
	/// </summary>
	[ThreadStatic]
	private static SvgRendererDefinitions? ts_svgRendererDefinitions;

	/// <summary>
	/// Per-thread builder reused between documents; RenderClippedToString clears it both before and
	/// after building a document.
	/// </summary>
	[ThreadStatic]
	private static StringBuilder? ts_stringBuilder;

	/// <summary>
	/// Encoding without a byte order mark, so the written stream starts directly with the svg
	/// element.
	/// </summary>
	private readonly UTF8Encoding _encoding;
	/// <summary>
	/// Supplies the space widths used for text offsets and is handed to the per-thread definitions
	/// when they are created.
	/// </summary>
	private readonly ISvgFontNameGenerator _fontNameGenerator;

	public SvgElementsRenderer(ISvgFontNameGenerator fontNameGenerator)
	{
		_fontNameGenerator = fontNameGenerator;
		_encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false);
	}

	#region Render artifacs to string

	/// <summary>
	/// Formats to at most four decimals and drops trailing zeros; the rounded-rectangle writer uses
	/// it to build radius strings once and append them several times.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static string Geometry(double value) =>
		string.Format(s_svgNumberFormat, "{0:0.####}", value);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool IsColorVisible(Color color) => color.A > 0;

	/// <summary>
	/// A hatch counts as visible when either of its colours has alpha above zero; any brush type
	/// not matched here counts as invisible, so IsInvisible then decides by the stroke alone.
	/// </summary>
	private static bool IsColorVisible(IBrush brush) => brush switch
	{
		SolidColorBrush solid => IsColorVisible(solid.Color),
		HatchBrush hatch => IsColorVisible(hatch.ForegroundColor) || IsColorVisible(hatch.BackgroundColor),
		_ => false
	};

	// Note: Currently known invisible artifacts
	// 1. Artifact with a size of (0,0)
	// 2. Artifact without fill AND without a stroke of minimum thickness of 0.0001
	private static bool IsInvisible(IShapeArtifact artifact)
	{
		// Uses IsLessThanOrCloseTo, so near-zero and negative sizes count as invisible too, before
		// fill or stroke are looked at.
		var bounds = artifact.Bounds;
		if (bounds.Width.IsLessThanOrCloseTo(0) || bounds.Height.IsLessThanOrCloseTo(0))
		{
			return true;
		} 
		// A visible fill alone is enough to draw the shape, whatever the stroke is.
		if (IsColorVisible(artifact.Fill))
		{
			return false;
		}
		// With no visible fill, the shape is drawn only if its stroke has alpha above zero and a
		// thickness above zero.
		return !IsColorVisible(artifact.Stroke.Color) || artifact.Stroke.Thickness.IsLessThanOrCloseTo(0);
	}

	/// <summary>
	/// Draws an unfilled rectangle stroked with the given pen and dash pattern; the text writer
	/// uses it to mark containers and lines when the debug render options are set.
	/// </summary>
	private static void RenderDebugOutline(StringBuilder sb, Rectangle bounds, Pen pen, Line line)
	{
		if (bounds.SizeIsZero() || pen.Thickness.IsCloseTo(0, c_minValue))
		{
			// No debug outline for zero size artifacts or artifacts with zero thickness
			return;
		}

		sb.Append("<rect x=\"").AppendGeometry(bounds.X);
		sb.Append("\" y=\"").AppendGeometry(bounds.Y);
		sb.Append("\" width=\"").AppendGeometry(bounds.Width);
		sb.Append("\" height=\"").AppendGeometry(bounds.Height);
		sb.Append("\" style=\"fill-opacity:0;");
		AppendStrokeStyle(sb, pen.Color, pen.Thickness, line, LineCap.Flat);
		sb.Append("\"/>\n");
	}

	private static void RenderChevronArtifact(StringBuilder sb, ChevronArtifact chevronArtifact)
	{
		if (IsInvisible(chevronArtifact))
		{
			return;
		}

		// The buffer holds up to six vertices; only the `written` count filled in by the artifact
		// is emitted, so chevrons with fewer points still produce a correct polygon.
		Span<Point> vertices = stackalloc Point[6];
		chevronArtifact.WriteChevronPoints(vertices, out var written);
		sb.Append("<polygon points=\"");
		sb.AppendPoints(vertices.Slice(0, written));
		sb.Append("\" style=\"");
		AppendStyleFillBrush(sb, chevronArtifact.Fill);
		sb.Append(';');
		// The stroke uses the artifact's border style, so a dashed border becomes a
		// stroke-dasharray.
		AppendStrokeStyle(sb, chevronArtifact.Stroke, chevronArtifact.BorderStyle, LineCap.Flat);
		sb.Append(";shape-rendering:geometricPrecision\"/>\n");
	}

	private static void RenderEllipseArtifact(StringBuilder sb, EllipseArtifact ellipseArtifact)
	{
		if (IsInvisible(ellipseArtifact))
		{
			return;
		}

		// Converts the bounds to centre and radii; for bounds at (10,20) sized 40 by 30 this gives
		// cx 30, cy 35, rx 20, ry 15.
		sb.Append("<ellipse cx=\"").AppendGeometry(ellipseArtifact.Bounds.CenterX);
		sb.Append("\" cy=\"").AppendGeometry(ellipseArtifact.Bounds.CenterY);
		sb.Append("\" rx=\"").AppendGeometry(ellipseArtifact.Bounds.Width / 2);
		sb.Append("\" ry=\"").AppendGeometry(ellipseArtifact.Bounds.Height / 2);
		sb.Append("\" style=\"");
		AppendStyleFillBrush(sb, ellipseArtifact.Fill).Append(';');
		AppendStrokeStyle(sb, ellipseArtifact.Stroke);
		sb.Append(";shape-rendering:geometricPrecision\"/>\n");
	}
	private static void RenderImageArtifact(StringBuilder sb, ImageArtifact imageArtifact)
	{
		var bounds = imageArtifact.Bounds;
		// Images with zero or negative size are skipped, unlike the shape writers, which use a
		// near-zero check.
		if (bounds.Height <= 0 || bounds.Width <= 0)
		{
			return;
		}
		sb.Append("<use x=\"");
		sb.AppendGeometry(bounds.X);
		sb.Append("\" y=\"");
		sb.AppendGeometry(bounds.Y);
		sb.Append("\" width=\"");
		sb.AppendGeometry(bounds.Width);
		sb.Append("\" height=\"");
		sb.AppendGeometry(bounds.Height);
		sb.Append("\" href=\"#");
		// Writes the id of the image definition emitted earlier by BuildAndAppendDefinitions, so
		// the use element draws that shared image at these bounds.
		ts_svgRendererDefinitions!.AppendImageDefinitionId(sb, imageArtifact);
		sb.AppendLine("\"/>");
	}

	private static void RenderLineArtifact(StringBuilder sb, LineArtifact lineArtifact)
	{
		// Lines that are fully transparent or thinner than the tolerance produce no element.
		if (!IsColorVisible(lineArtifact.Color) || lineArtifact.Thickness.IsCloseTo(0, c_minValue))
		{
			return;
		}
		Point start;
		Point end;
		LineCap end_cap;
		// SVG has one stroke-linecap for both ends, so a square cap on only one end is simulated
		// by extending that end by half the thickness and drawing with a flat cap; when neither
		// end is square, the end cap is used for both ends.
		if (lineArtifact.StartCap == LineCap.Square)
		{
			if (lineArtifact.EndCap == LineCap.Square)
			{
				(start, end, end_cap) = InsetEnd(lineArtifact);
			}
			else
			{
				(start, end, end_cap) = MoveEndOutward(lineArtifact);
			}
		}
		else if (lineArtifact.EndCap == LineCap.Square)
		{
			(start, end, end_cap) = InsetStart(lineArtifact);
		}
		else
		{
			(start, end, end_cap) = (lineArtifact.StartPoint, lineArtifact.EndPoint, lineArtifact.EndCap);
		}
		// Grows the builder once before the appends below instead of letting it grow in between.
		sb.EnsureCapacity(sb.Length + 138);
		sb.Append("<line x1=\"");
		sb.AppendGeometry(start.X);
		sb.Append("\" y1=\"");
		sb.AppendGeometry(start.Y);
		sb.Append("\" x2=\"");
		sb.AppendGeometry(end.X);
		sb.Append("\" y2=\"");
		sb.AppendGeometry(end.Y);
		sb.Append("\" style=\"");
		AppendStrokeStyle(sb, lineArtifact.Color, lineArtifact.Thickness, lineArtifact.Line, end_cap);
		sb.AppendLine("\"/>");
	}

	/// <summary>
	/// unitVector points from the end toward the start with length half the thickness; adding it to
	/// the start and subtracting it from the end lengthens both ends. For (0,0) to (10,0) with
	/// thickness 2 this gives (-1,0) to (11,0), which with a flat cap covers the same area as
	/// square caps on both ends.
	/// </summary>
	internal static (Point start, Point end, LineCap lineCap) InsetEnd(LineArtifact lineArtifact)
	{
		var unitVector = (lineArtifact.StartPoint - lineArtifact.EndPoint).Normalized() * (lineArtifact.Thickness / 2);
		return (lineArtifact.StartPoint + unitVector, lineArtifact.EndPoint - unitVector, LineCap.Flat);
	}

	/// <summary>
	/// Only the end is extended by half the thickness: (0,0) to (10,0) with thickness 2 becomes
	/// (0,0) to (11,0), matching a square end cap with a flat start.
	/// </summary>
	internal static (Point start, Point end, LineCap lineCap) InsetStart(LineArtifact lineArtifact)
	{
		var unitVector = (lineArtifact.StartPoint - lineArtifact.EndPoint).Normalized() * (lineArtifact.Thickness / 2);
		return (lineArtifact.StartPoint, lineArtifact.EndPoint - unitVector, LineCap.Flat);
	}

	/// <summary>
	/// Only the start is extended by half the thickness: (0,0) to (10,0) with thickness 2 becomes
	/// (-1,0) to (10,0), matching a square start cap with a flat end.
	/// </summary>
	internal static (Point start, Point end, LineCap lineCap) MoveEndOutward(LineArtifact lineArtifact)
	{
		var unitVector = (lineArtifact.StartPoint - lineArtifact.EndPoint).Normalized() * (lineArtifact.Thickness / 2);
		return (lineArtifact.StartPoint + unitVector, lineArtifact.EndPoint, LineCap.Flat);
	}

	/// <summary>
	/// No empty check and no style attribute: the element only places the shared geometry
	/// definition by translating to the artifact's point and scaling it.
	/// </summary>
	private static void RenderMultiPathGroup<TMultiPathArtifact>(StringBuilder sb, TMultiPathArtifact multiPathArtifact)
		where TMultiPathArtifact : IMultiPathArtifact
	{
		sb.Append("<use href=\"#");
		ts_svgRendererDefinitions!.AppendGeometryDefinitionId(sb, multiPathArtifact.Path);
		sb.Append("\" transform=\"translate(");
		sb.AppendGeometry(multiPathArtifact.Point, separator: ',');
		sb.Append(") scale(");
		sb.AppendGeometry(multiPathArtifact.Scale);
		sb.AppendLine(")\"/>");
	}

	/// <summary>
	/// Empty paths produce no element; otherwise the shared geometry definition is placed by
	/// translating and scaling, and the style is written on the use element without fill-rule or
	/// shape-rendering.
	/// </summary>
	private static void RenderPathArtifact<TPathArtifact>(StringBuilder sb, TPathArtifact pathArtifact)
		where TPathArtifact : IPathArtifact
	{
		if (pathArtifact.IsEmpty)
		{
			return;
		}

		sb.Append("<use href=\"#");
		ts_svgRendererDefinitions!.AppendGeometryDefinitionId(sb, pathArtifact.Path);
		sb.Append("\" transform=\"translate(");
		sb.AppendGeometry(pathArtifact.Position, separator: ',');
		sb.Append(") scale(");
		sb.AppendGeometry(pathArtifact.Scale);
		sb.Append(")\"");

		// Passing Scale lets the stroke width be divided by it, so the scale transform brings the
		// line back to the pen's width: thickness 2 at scale 4 gives stroke-width 0.5.
		AppendPathStyle(sb, pathArtifact, includeGeometryStyles: false);

		sb.Append("/>\n");
	}

	/// <summary>
	/// With includeGeometryStyles the style also sets shape-rendering and fill-rule, ending in a
	/// semicolon so the stroke part follows directly; a fill rule that is neither even-odd nor
	/// nonzero becomes unset.
	/// </summary>
	internal static void AppendPathStyle<TPathArtifact>(StringBuilder sb, TPathArtifact pathArtifact, bool includeGeometryStyles = true)
		where TPathArtifact : IPathArtifact
	{
		sb.Append(" style=\"");
		if (includeGeometryStyles)
		{
			sb.Append("shape-rendering:geometricPrecision");
			sb.Append(pathArtifact.FillRule switch
			{
				FillRule.EvenOdd => ";fill-rule:evenodd;",
				FillRule.Nonzero => ";fill-rule:nonzero;",
				_ => ";fill-rule:unset;"
			});
		}

		AppendStrokeStyle(sb, pathArtifact.Stroke.Color, pathArtifact.Stroke.Thickness, pathArtifact.Line, pathArtifact.EndCap, pathArtifact.Scale).Append(';');
		AppendStyleFillBrush(sb, pathArtifact.Fill);
		sb.Append('\"');
	}

	/// <summary>
	/// Converts each figure into SVG path data, tracking the current point in startPoint. A closed
	/// figure with lines (0,0)-(10,0) and (10,0)-(10,5) gives a move to 0 0, lines to 10 0 and 10
	/// 5, then Z. Segment types not matched below add nothing.
	/// </summary>
	internal static void AppendPathGeometry(StringBuilder sb, PathGeometry pathGeometry)
	{
		foreach (var figure in pathGeometry.Figures)
		{
			// Some figures may be empty, and for that reason we do not append any figure commands for such a figure
			//
			if (figure.Segments.Length == 0)
			{
				continue;
			}
			// Figures carry no separate start point, so the move goes to the first segment's
			// start.
			var startPoint = figure.Segments[0].StartPoint;
			sb.Append('M').AppendGeometry(startPoint, ' ');
			foreach (var segment in figure.Segments)
			{
				switch (segment)
				{
					case LineSegment line:
						// A line segment that does not begin at the current point is joined to it
						// with an extra line, not a move, so the figure stays one connected
						// outline.
						if (line.StartPoint != startPoint)
						{
							sb.Append('L').AppendGeometry(line.StartPoint, ' ');
						}
						sb.Append('L').AppendGeometry(line.EndPoint, ' ');
						startPoint = line.EndPoint;
						break;
					case BezierSegment bezier:
						sb.Append('C')
						  .AppendGeometry(bezier.ControlPoint1, ' ').Append(' ')
						  .AppendGeometry(bezier.ControlPoint2, ' ').Append(' ')
						  .AppendGeometry(bezier.EndPoint, ' ');
						startPoint = bezier.EndPoint;
						break;
					case ArcSegment arc:
						// Arc radii and rotation, then the large-arc and sweep flags as 1 or 0 in
						// SVG order; the end point uses the precise formatter.
						sb.Append('A').AppendGeometry(arc.Size.Width, arc.Size.Height, arc.RotationAngle, ' ').Append(' ');
						sb.Append(arc.IsLargeArc ? "1 " : "0 ");
						sb.Append(arc.SweepDirection == SweepDirection.Clockwise ? "1 " : "0 ");
						sb.AppendGeometryPrecise(arc.EndPoint, ' ');
						break;
					case QuadraticBezierSegment quad:
						sb.Append('Q')
						  .AppendGeometry(quad.ControlPoint, ' ').Append(' ')
						  .AppendGeometry(quad.EndPoint, ' ');
						startPoint = quad.EndPoint;
						break;
					default:
						// An Unknown path segment was encountered!
						break;
				}
			}

			if (figure.IsClosed)
			{
				sb.Append('Z');
			}
		}
	}

	/// <summary>
	/// Scales each dash entry by the stroke thickness; for non-flat caps dashes (even positions)
	/// are shortened and gaps (odd positions) lengthened by the thickness to make up for the caps.
	/// Entries 2.5 and 5 with thickness 2 give "5 10" with flat caps and "3 12" otherwise. The last
	/// entry is written after the loop without a trailing space, so the definition must not be
	/// empty.
	/// </summary>
	private static StringBuilder AppendStrokeDashArray(StringBuilder sb, ImmutableArray<float> lineDefinition, double strokeThickness, LineCap lineCap)
	{
		var inset = lineCap == LineCap.Flat ? 0 : strokeThickness;
		int i;
		for (i = 0; i < lineDefinition.Length - 1; ++i)
		{
			var value = lineDefinition[i] * strokeThickness + ((i % 2 == 0 ? -1 : 1) * inset);
			sb.AppendGeometry(value);
			sb.Append(' ');
		}
		var end = lineDefinition[i] * strokeThickness + ((i % 2 == 0 ? -1 : 1) * inset);
		sb.AppendGeometry(end);
		return sb;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static StringBuilder AppendStrokeStyle(StringBuilder sb, Pen pen, Line line, LineCap lineCap, double scale = 1.0) =>
		AppendStrokeStyle(sb, pen.Color, pen.Thickness, line, lineCap, scale);

	private static StringBuilder AppendStrokeStyle(StringBuilder sb, Color color, double thickness, Line line, LineCap lineCap, double scale = 1.0)
	{
		// Get thickness of the path just before final scaling and translation, where
		// the stroke-width attribute corresponds to the specified pen width
		var unscaledThickness = thickness / scale;
		// The thickness is compared after dividing by scale; when it is near zero only
		// stroke-width:0 is written and no colour.
		if (unscaledThickness.IsCloseTo(0, c_minValue))
		{
			sb.Append("stroke-width:0");
			return sb;
		}
		if (color.A == 0)
		{
			// A fully transparent brush, not stroking anything.
			sb.Append("stroke-opacity:0");
			return sb;
		}
		sb.Append("stroke:").AppendRgbHex(color);
		// stroke-opacity is written only for partly transparent colours, since fully opaque is the
		// SVG default.
		if (color.A != byte.MaxValue)
		{
			sb.Append(";stroke-opacity:").AppendOpacityNormalized(color.A);
		}
		sb.Append(";stroke-width:");
		sb.AppendGeometry(unscaledThickness);
		// Dashed lines get a dash array built with flat caps and no linecap property; solid lines
		// get a linecap, with flat writing nothing so SVG's default butt cap applies.
		if (!line.IsSolid)
		{
			sb.Append(";stroke-dasharray:");
			// The dash array in not "prescaled" - do so here if a pen is scaled
			AppendStrokeDashArray(sb, line.Definition, unscaledThickness, LineCap.Flat);
		}
		else
		{
			var lineCapString = lineCap switch
			{
				LineCap.Square => ";stroke-linecap:square",
				LineCap.Round => ";stroke-linecap:round",
				_ => string.Empty
			};
			sb.Append(lineCapString);
		}
		return sb;
	}

	/// <summary>
	/// Overload for shapes without a border style or scale: it writes a solid stroke of the pen's
	/// own thickness, with no dash array and no linecap.
	/// </summary>
	private static StringBuilder AppendStrokeStyle(StringBuilder sb, Pen pen)
	{
		if (pen.Thickness.IsCloseTo(0, c_minValue))
		{
			sb.Append("stroke-width:0");
			return sb;
		}
		if (pen.Color.A == 0)
		{
			sb.Append("stroke-opacity:0");
			return sb;
		}
		sb.Append("stroke:").AppendRgbHex(pen.Color);
		if (pen.Color.A is not byte.MaxValue)
		{
			sb.Append(";stroke-opacity:").AppendOpacityNormalized(pen.Color.A);
		}
		sb.Append(";stroke-width:").AppendGeometry(pen.Thickness);
		return sb;
	}

	/// <summary>
	/// Writes only the fill part of a style, without a trailing semicolon, which callers add when a
	/// stroke follows.
	/// </summary>
	private static StringBuilder AppendStyleFillBrush(StringBuilder sb, IBrush brush)
	{
		switch (brush)
		{
			case SolidColorBrush solidBrush:
				// A transparent solid brush writes only fill-opacity:0, and an opaque one writes
				// only the colour; a partly transparent one writes both.
				if (solidBrush.Color.A == 0)
				{
					sb.Append("fill-opacity:0");
				}
				else if (solidBrush.Color.A is byte.MaxValue)
				{
					sb.Append("fill:").AppendRgbHex(solidBrush.Color);
				}
				else
				{
					sb.Append("fill-opacity:").AppendOpacityNormalized(solidBrush.Color.A);
					sb.Append(";fill:").AppendRgbHex(solidBrush.Color);
				}
				break;
			case HatchBrush hatchbrush:
				// A hatch is referenced by url to the pattern emitted with the definitions; it
				// falls back to a plain colour when no definition was built for this brush.
				if (ts_svgRendererDefinitions!.HasBrushDefinition(hatchbrush))
				{
					sb.Append("fill:url(#");
					ts_svgRendererDefinitions.AppendBrushDefinitionId(sb, hatchbrush);
					sb.Append(')');
				}
				else
				{
					// Red is the default for debugging, no reason for a Color constant
					sb.Append("fill:").AppendRgbHex(Colors.Red);
				}
				break;
			default:
				// Black is the default, not having any real color reason for a Color constant
				sb.Append("fill:#000");
				break;
		}
		return sb;
	}

	private static void RenderPieArtifact(StringBuilder sb, PieArtifact pieArtifact)
	{
		if (pieArtifact.Bounds.SizeIsZero())
		{
			return;
		}

		// Only a positive sweep from StartAngle to EndAngle draws a wedge.
		var sweepAngle = pieArtifact.EndAngle - pieArtifact.StartAngle;
		if (sweepAngle <= 0)
		{
			return;
		}
		if (pieArtifact.Bounds.Width <= 0 || pieArtifact.Bounds.Height <= 0)
		{
			return;
		}

		// An SVG arc whose end point equals its start point is not drawn, so a full circle is kept
		// just below 360 degrees to keep the two points apart.
		if (sweepAngle.IsCloseTo(360))
		{
			// By rotating the start point 360 degrees, the sweep direction is reversed
			// it is compenstated here by keeping 360 degrees - but not quite...
			//
			sweepAngle = 359.9989929199219;
		}

		// Height serves as the diameter for both axes, so the pie is drawn as a circle in a local
		// height by height box translated to the bounds origin.
		var radius = pieArtifact.Bounds.Height;
		var radiusHalf = radius / 2;

		var pieCenter = new Point(radiusHalf, radiusHalf);
		// The arc starts at the circle's rightmost point and its end is that point rotated by the
		// sweep around the centre; with height 20 the centre is (10,10), the start is (20,10), and
		// a 90 degree sweep ends a quarter turn away.
		var pieEndPoint = pieCenter + (new Point(radius, radiusHalf) - pieCenter).Rotate(sweepAngle);

		sb.Append("<path transform=\"translate(");
		sb.AppendGeometry(pieArtifact.Bounds.X, pieArtifact.Bounds.Y, separator: ',');
		// The start angle is applied as a rotation about the local centre, and it is left out when
		// it is near zero.
		if (!pieArtifact.StartAngle.IsCloseTo(0, c_minValue))
		{
			sb.Append(") rotate(");
			sb.AppendGeometry(pieArtifact.StartAngle, radiusHalf, radiusHalf, separator: ',');
		}
		sb.Append(")\" d=\"M");

		// The wedge is a move to the centre, a line to the arc start, the arc, then Z back to the
		// centre.
		sb.AppendGeometry(radiusHalf, radiusHalf, separator: ' '); // M
		sb.Append('L');
		sb.AppendGeometry(radius, radiusHalf, separator: ' '); // L
		sb.Append('A');
		sb.AppendGeometry(radiusHalf, radiusHalf, separator: ' '); // A
		// The large-arc flag is set for sweeps above 180 degrees; the sweep flag is always 1.
		sb.Append(sweepAngle > 180 ? " 0 1 1 " : " 0 0 1 ");

		sb.AppendGeometry(pieEndPoint, separator: ' ');
		sb.Append("Z\" style=\"");
		AppendStrokeStyle(sb, pieArtifact.Stroke).Append(';');
		AppendStyleFillBrush(sb, pieArtifact.Fill);
		sb.Append("\"/>\n");
	}
	private static void RenderPolygonArtifact(StringBuilder sb, PolygonArtifact polygonArtifact)
	{
		// Polygons get a fill only, without any stroke style.
		if (polygonArtifact.Points.Length == 0)
		{
			return;
		}
		sb.Append("<polygon points=\"");
		sb.AppendPoints(polygonArtifact.Points);
		sb.Append("\" style=\"");
		AppendStyleFillBrush(sb, polygonArtifact.Fill);
		sb.Append("\"/>\n");
	}
	private static void RenderRectangleArtifact(StringBuilder sb, RectangleArtifact rectangleArtifact)
	{
		// We do not render a rectangle that has width or height zero - they are not visible, even with a stroke attached
		//
		if (rectangleArtifact.Bounds.SizeIsZero())
		{
			return;
		}
		// A transparent rectangle is still drawn when it has a stroke above the tolerance, so its
		// border remains.
		var isStroked = !rectangleArtifact.Stroke.Thickness.IsCloseTo(0, c_minValue);
		//can't return early for rect with zero fill when stroked
		if (!IsColorVisible(rectangleArtifact.Fill) && !isStroked)
		{
			return;
		}
		var bounds = rectangleArtifact.Bounds;
		sb.Append("<rect x=\"").AppendGeometry(bounds.X);
		sb.Append("\" y=\"").AppendGeometry(bounds.Y);
		sb.Append("\" width=\"").AppendGeometry(bounds.Width);
		sb.Append("\" height=\"").AppendGeometry(bounds.Height);
		sb.Append("\" style=\"");
		AppendStyleFillBrush(sb, rectangleArtifact.Fill).Append(';');
		AppendStrokeStyle(sb, rectangleArtifact.Stroke, rectangleArtifact.BorderStyle, LineCap.Flat);
		sb.Append("\"/>\n");
	}

	private static void RenderRoundedRectangleArtifact(StringBuilder sb, RoundedRectangleArtifact rectangleArtifact)
	{
		if (rectangleArtifact.Bounds.SizeIsZero())
		{
			return;
		}

		var isStroked = !rectangleArtifact.Stroke.Thickness.IsCloseTo(0, c_minValue);
		if (!IsColorVisible(rectangleArtifact.Fill) && !isStroked)
		{
			return;
		}
		// The Thickness fields hold the corners clockwise from top-left: Left is top-left, Top is
		// top-right, Right is bottom-right and Bottom is bottom-left.
		Thickness cornerRadius = rectangleArtifact.CornerRadius;
		var topLeft = cornerRadius.Left;
		var topRight = cornerRadius.Top;
		var bottomRight = cornerRadius.Right;
		var bottomLeft = cornerRadius.Bottom;
		var bounds = rectangleArtifact.Bounds;
		var left = bounds.Left;
		var top = bounds.Top;
		var width = bounds.Right - bounds.Left;
		var height = bounds.Bottom - bounds.Top;
		//Let,s just shrink the corners a bit (divide by 2) to prevent unwanted horizontal and vertical line-end cap overdraws
		topLeft = Math.Min(topLeft, Math.Min(width, height) / 2) * 0.5;
		topRight = Math.Min(topRight, Math.Min(width, height) / 2) * 0.5;
		bottomRight = Math.Min(bottomRight, Math.Min(width, height) / 2) * 0.5;
		bottomLeft = Math.Min(bottomLeft, Math.Min(width, height) / 2) * 0.5;

		// Reusable parts of the SVG output string
		var zeroString = Geometry(topLeft);
		var tRString = Geometry(topRight);
		var bRString = Geometry(bottomRight);
		var bLString = Geometry(bottomLeft);

		// Path built clockwise with relative commands from the end of the top-left corner: each
		// straight edge is the side length minus its two corner radii, and each arc moves by plus
		// or minus the radius on both axes.
		sb.Append("<path d=\"M");
		sb.AppendGeometry(left + topLeft, top, ',').Append('h');
		sb.AppendGeometry(width - topLeft - topRight).Append('a');
		sb.Append(tRString).Append(',').Append(tRString).Append(" 0 0 1 ");
		sb.Append(tRString).Append(',').Append(tRString).Append('v');
		sb.AppendGeometry(height - topRight - bottomRight).Append('a');
		sb.Append(bRString).Append(',').Append(bRString).Append(" 0 0 1 -");
		sb.Append(bRString).Append(',').Append(bRString).Append("h-");
		sb.AppendGeometry(width - bottomRight - bottomLeft).Append('a');
		sb.Append(bLString).Append(',').Append(bLString).Append(" 0 0 1 -");
		sb.Append(bLString).Append(",-").Append(bLString).Append("v-");
		sb.AppendGeometry(height - bottomLeft - topLeft).Append('a');
		sb.AppendGeometry(topLeft, topLeft, ',').Append(" 0 0 1 ");
		sb.Append(zeroString).Append(",-").Append(zeroString);
		sb.Append("z\" style=\"");


		AppendStyleFillBrush(sb, rectangleArtifact.Fill).Append(';');
		AppendStrokeStyle(sb, rectangleArtifact.Stroke);
		sb.Append("\"/>\n");
	}

	private static void RenderRoundedRectangleArtifactUniform(StringBuilder sb, RoundedRectangleArtifact rectangleArtifact)
	{
		if (rectangleArtifact.Bounds.SizeIsZero())
		{
			return;
		}

		var isStroked = !rectangleArtifact.Stroke.Thickness.IsCloseTo(0, c_minValue);
		if (!IsColorVisible(rectangleArtifact.Fill) && !isStroked)
		{
			return;
		}
		double ry;
		// A uniform radius is read from the Left field, then capped separately against half the
		// width and half the height and halved; for 40 by 20 with radius 15 this gives rx 7.5 and
		// ry 5.
		double rx = ry = rectangleArtifact.CornerRadius.Left;
		var bounds = rectangleArtifact.Bounds;
		var bounds2 = rectangleArtifact.Bounds;
		var width = bounds2.Right - bounds2.Left;
		var height = bounds2.Bottom - bounds2.Top;
		rx = Math.Min(width / 2, rx) * 0.5;
		ry = Math.Min(height / 2, ry) * 0.5;
		sb.Append("<rect x=\"");
		sb.AppendGeometry(bounds.X);
		sb.Append("\" y=\"");
		sb.AppendGeometry(bounds.Y);
		sb.Append("\" rx=\"");
		sb.AppendGeometry(rx);
		sb.Append("\" ry=\"");
		sb.AppendGeometry(ry);
		sb.Append("\" width=\"");
		sb.AppendGeometry(bounds.Width);
		sb.Append("\" height=\"");
		sb.AppendGeometry(bounds.Height);
		sb.Append("\" style=\"");

		AppendStyleFillBrush(sb, rectangleArtifact.Fill).Append(';');
		AppendStrokeStyle(sb, rectangleArtifact.Stroke);
		sb.Append("\"/>\n");
	}

	private static void RenderStarArtifact(StringBuilder sb, StarArtifact starArtifact)
	{
		if (IsInvisible(starArtifact))
		{
			return;
		}
		// The star's five points come out relative to its centre and are moved by the bounds
		// centre into document coordinates.
		Span<Point> points = stackalloc Point[5];
		starArtifact.TryWritePoints(points, out _);
		for (int i = 0; i < points.Length; i++)
		{
			points[i] += new Vector(starArtifact.Bounds.CenterX, starArtifact.Bounds.CenterY);
		}
		sb.Append("<polygon points=\"");
		sb.AppendPoints(points);
		sb.Append("\" style=\"");
		AppendStyleFillBrush(sb, starArtifact.Fill).Append(';');
		AppendStrokeStyle(sb, starArtifact.Stroke);
		sb.Append("\"/>\n");
	}
	private void RenderTextFlowArtifact(StringBuilder sb, TextFlowArtifact textFlowArtifact, RenderOptions renderOptions)
	{
		if (textFlowArtifact.IsEmpty)
		{
			return;
		}

		var bounds = textFlowArtifact.Bounds;
		var layoutSize = textFlowArtifact.LayoutSize;
		var layoutWidth = layoutSize.Width;

		// With the debug option, a grey dashed outline marks the text container's bounds.
		if (renderOptions.HasFlag(RenderOptions.DebugTextContainer))
		{
			RenderDebugOutline(sb, bounds, Pen.Create(Colors.Gray, 0.3), new Line(2.5f, 5f));
		}

		sb.Append("<g");
		double boundsCX, boundsCY; // Shortened b.Center.X and b.Center.Y
		// With a rotation, the group is moved to the bounds centre and rotated there, and lines
		// are placed relative to the centre. Without it, the layout box is centred in the bounds
		// in absolute coordinates.
		if (!textFlowArtifact.Rotation.IsCloseTo(0, c_minValue))
		{
			sb.Append(" transform=\"translate(");
			sb.AppendGeometry(bounds.Center, separator: ',');
			sb.Append(") rotate(").AppendGeometry(textFlowArtifact.Rotation).Append(")\"");
			boundsCX = -(layoutSize.Width / 2);
			boundsCY = -(layoutSize.Height / 2);
		}
		else
		{
			boundsCX = bounds.Center.X - (layoutSize.Width / 2);
			boundsCY = bounds.Center.Y - (layoutSize.Height / 2);
		}
		sb.Append('>');

		foreach (var block in textFlowArtifact.TextBlocks)
		{
			// Each block's lines start at the block's top, and the top moves down by the block
			// height plus its paragraph spacing once the block is done.
			var currY = boundsCY;
			var lineCount = block.Lines.Count;
			for (var i = 0; i < lineCount; ++i)
			{
				var line = block.Lines[i];
				// X of a line within the layout width: for layout width 100 and line width 60 with
				// no offset, Right starts at 40 and Center at 20 from the layout's left. Other
				// alignments throw NotSupportedException.
				var currX = block.TextAlignment switch
				{
					TextAlignment.Left => line.XOffset + boundsCX,
					TextAlignment.Right => (layoutWidth - line.Width) + boundsCX,
					TextAlignment.Center => (((layoutWidth - line.Width) + line.XOffset) / 2) + boundsCX,
					_ => throw new NotSupportedException()
				};

				if (renderOptions.HasFlag(RenderOptions.DebugTextLine))
				{
					RenderDebugOutline(sb, new Rectangle(currX, currY, line.Width, line.Height), Pen.Create(Color.FromRgb(72, 61, 139), 0.5), new Line(10, 2));
				}

				// The line baseline is passed on so each text element is placed on it and not at
				// the line's top.
				RenderTextFlowSegments(sb, currX, currY, line.Baseline, line.Segments, renderOptions);

				currY += line.Height;
			}
			boundsCY += block.Height + block.ParagraphSpacing;
		}
		sb.Append("</g>\n");
	}

	// For each chunk of the segment text we render a separate tspan; leading spaces of a chunk
	// are turned into a horizontal offset (dx) of the tspan.
	//
	private void RenderTextFlowSegment(StringBuilder sb, TextFlowSegment segment, ref double dx)
	{
		var font = segment.Font;
		var text = segment.Text;
		// dx is passed by reference across the segments of one text element, so spaces dropped
		// from a chunk or from a spaces-only chunk still shift the next tspan that is written.
		var spaceWidth = _fontNameGenerator.GetSpaceWidth(font);
		var fontStyle = new FontStyleDefinition(font.Typeface, font.Size, segment.Color);
		foreach (var (runStart, runLength) in ChunkText(text))
		{
			var run = text.AsSpan(runStart, runLength);
			int segStart = 0;
			// Leading spaces are counted and converted to a horizontal offset: two spaces with
			// space width 3 add 2 times 3 times 4, so 24, in the scaled text coordinates.
			if (run.Length > 0 && run[0] == ' ')
			{
				segStart++;
				for (int i = 1; i < run.Length; i++)
				{
					if (run[i] != ' ')
					{
						break;
					}
					segStart++;
				}
				dx += spaceWidth * segStart * FONT_SIZE_FACTOR;
			}
			if (run.Length - segStart == 0)
			{
				continue; // Skip spaces-only chunks as they will not result in any visual rendering
			}

			sb.Append("<tspan class=\"");
			ts_svgRendererDefinitions!.AppendFontDefinitionId(sb, fontStyle);
			sb.Append('"');
			// The offset is written only when positive and then reset so it moves just this tspan.
			if (dx > 0)
			{
				sb.Append(" dx=\"").AppendGeometry(dx).Append('"');
				dx = 0;
			}
			if (!segment.BaselineOffset.IsCloseTo(0, c_minValue))
			{
				// The baseline shift is multiplied by 4 to match the scaled text coordinates, like
				// FONT_SIZE_FACTOR.
				sb.Append(" baseline-shift=\"").AppendGeometry(segment.BaselineOffset * 4).Append('"');
			}
			if (font.Typeface.Underline || font.Typeface.Strikethrough)
			{
				// Underline and strikethrough are merged into one text-decoration attribute when
				// both are set.
				sb.Append(font.Typeface.Underline && font.Typeface.Strikethrough ? " text-decoration=\"underline line-through\""
				: font.Typeface.Underline ? " text-decoration=\"underline\""
				: font.Typeface.Strikethrough ? " text-decoration=\"line-through\""
				: string.Empty);
			}
			sb.Append('>');

			// Only the chunk's text after its leading spaces is escaped and written.
			sb.AppendEscapeText(text, runStart + segStart, runLength - segStart);
			sb.Append("</tspan>");
		}
	}

	/// <summary>
	/// Splits text where two or more spaces follow each other, each new chunk beginning with that
	/// space run. "a  b" yields (0,1) for "a" and (1,3) for "  b"; single spaces and leading spaces
	/// do not split, and empty text yields nothing.
	/// </summary>
	private static IEnumerable<(int, int)> ChunkText(string text)
	{
		int start = 0;
		bool inSpaces = true;
		for (int i = 0; i < text.Length; i++)
		{
			if (inSpaces)
			{
				if (text[i] != ' ')
				{
					inSpaces = false;
				}
			}
			else
			{
				if ((text[i] == ' ') && (text[i - 1] == ' '))
				{
					// Two consecutive spaces start a new chunk that begins with the spaces run
					inSpaces = true;
					// The split is one back so the first of the two spaces belongs to the new
					// chunk.
					int split = i - 1;
					yield return (start, split - start);
					start = split;
				}
			}
		}
		if (start < text.Length)
		{
			yield return (start, text.Length - start);
		}
	}

	// This method renders the text segments of a single text line. Consecutive visually rendered segments
	// share a text element, in which each segment is rendered as tspan elements.
	//
	private void RenderTextFlowSegments(StringBuilder sb, double x, double y, double yBaselineOffset, ImmutableList<TextFlowSegment> segments, RenderOptions renderOptions)
	{
		if (renderOptions.HasFlag(RenderOptions.DebugTextSegment))
		{
			// Render vertical segment debug lines
			// The end of the last segment in the collection is not part of the render debug loop, no visual reason to render it,
			// as the line artifact is already part of the line debug render
			var currT2X = x;
			// Vertical red lines are drawn at the boundary before every segment except the first.
			var i = 0;
			var lineColor = Pen.Create(Colors.Red, 0.5);
			foreach (var segment in segments)
			{
				if (i++ > 0)
				{
					var vertLine = new LineArtifact(new Point(currT2X, y), new Point(currT2X, y + segment.TextHeight), 0, Line.Solid, lineColor, LineCap.Flat, LineCap.Flat);
					RenderLineArtifact(sb, vertLine);
				}
				currT2X += segment.Width;
			}
		}

		// Tracks whether a text element is open; currX is the offset accumulator shared by all
		// tspans written while it stays open.
		var candidataSegmentStart = false;
		var currX = 0.0;
		foreach (var segment in segments)
		{
			if (segment.IsVisuallyRendered)
			{
				// One visual segment run is rendered as one text element, with each text segment as tspan elements.
				//
				if (!candidataSegmentStart)
				{
					// Each text element is moved to the current x on the baseline and scaled to
					// FONT_SCALE, so its glyphs are in the four-times-larger text coordinates.
					sb.Append("<text")
					  .Append(" transform=\"translate(")
					  .AppendGeometry(x, y + yBaselineOffset, separator: ',')
					  .Append(") scale(")
					  .AppendGeometry(FONT_SCALE)
					  .Append(")\">");
					candidataSegmentStart = true;
				}
				RenderTextFlowSegment(sb, segment, ref currX);
			}
			// x advances by each segment's layout width, whether or not it is visible, so the next
			// text element opens at the right place.
			x += segment.Width;

			// When a segment's layout width differs from its text width, the open text element is
			// closed so the next visible segment starts at its own laid-out x.
			if (candidataSegmentStart && !segment.Width.IsCloseTo(segment.TextWidth))
			{
				// An indication of a non-renderable segment or end of a segmentrun
				sb.Append("</text>");
				candidataSegmentStart = false;
			}
		}

		// Closes a text element still open after the last segment.
		if (candidataSegmentStart)
		{
			sb.Append("</text>");
		}
	}

	private static unsafe void RenderTrapezoidArtifact(StringBuilder sb, IsoscelesTrapezoidArtifact trapezoidArtifact)
	{
		if (IsInvisible(trapezoidArtifact))
		{
			return;
		}

		// (1 - NarrowPercentage) / 2 is the inset on each end of the narrow side: with 0.6 and
		// height 50 it is 0.2 times 50, so 10.
		var narrowAmount = ((1 - trapezoidArtifact.NarrowPercentage) / 2);
		var bounds = trapezoidArtifact.Bounds;
		// Top and Bottom take the inset from the height, Right and Left from the width; other
		// orientations throw ArgumentException.
		double narrowAmountInPixels = trapezoidArtifact.Orientation switch
		{
			Position.Top => narrowAmount * bounds.Height,
			Position.Right => narrowAmount * bounds.Width,
			Position.Bottom => narrowAmount * bounds.Height,
			Position.Left => narrowAmount * bounds.Width,
			_ => throw new ArgumentException("Unknow orientation type")
		};

		// Vertices are listed clockwise starting at the top-left corner. Top narrows the left
		// side, Right the top side, Bottom the right side and Left the bottom side.
		Span<Point> verticesInCWOrder = trapezoidArtifact.Orientation switch
		{
			Position.Top =>
			[
				new Point(bounds.X, bounds.Y + narrowAmountInPixels),
				new Point(bounds.X + bounds.Width, bounds.Y),
				new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height),
				new Point(bounds.X, bounds.Y + bounds.Height - narrowAmountInPixels)
			],
			Position.Right =>
			[
				new Point(bounds.X + narrowAmountInPixels, bounds.Y),
				new Point(bounds.X + bounds.Width-narrowAmountInPixels, bounds.Y),
				new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height),
				new Point(bounds.X, bounds.Y + bounds.Height),
			],
			Position.Bottom =>
			[
				new Point(bounds.X, bounds.Y),
				new Point(bounds.X + bounds.Width, bounds.Y + narrowAmountInPixels),
				new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height - narrowAmountInPixels),
				new Point(bounds.X, bounds.Y + bounds.Height)
			],
			Position.Left =>
			[
				new Point(bounds.X, bounds.Y),
				new Point(bounds.X + bounds.Width,bounds.Y),
				new Point(bounds.X + bounds.Width - narrowAmountInPixels, bounds.Y + bounds.Height),
				new Point(bounds.X + narrowAmountInPixels, bounds.Y + bounds.Height)
			],
			_ => throw new ArgumentException("Unknow orientation type")
		};
		sb.Append("<polygon points=\"");
		sb.AppendPoints(verticesInCWOrder);
		sb.Append("\" style=\"");
		AppendStyleFillBrush(sb, trapezoidArtifact.Fill).Append(';');
		AppendStrokeStyle(sb, trapezoidArtifact.Stroke);
		sb.Append("\"/>\n");
	}

	private static unsafe void RenderTriangleArtifact(StringBuilder sb, TriangleArtifact triangleArtifact)
	{
		if (IsInvisible(triangleArtifact))
		{
			return;
		}

		var bounds = triangleArtifact.Bounds;
		
		// The triangle is isosceles, with its base on the bottom edge of the bounds and its apex
		// at the middle of the top edge.
		Span<Point> walkCW =
		[
			new Point(bounds.X, bounds.Y + bounds.Height),
			new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height),
			new Point(bounds.X + (bounds.Width / 2), bounds.Y), //Going clockwise, [0] is bottom left, [1] is bottom right, [2] is up top.
		];

		sb.Append("<polygon points=\"");
		sb.AppendPoints(walkCW);
		sb.Append("\" style=\"");
		AppendStyleFillBrush(sb, triangleArtifact.Fill).Append(';');
		AppendStrokeStyle(sb, triangleArtifact.Stroke);
		sb.Append("\"/>\n");
	}

	/// <summary>
	/// Picks a writer by the runtime type of the artifact; rounded rectangles with a uniform radius
	/// become a rect element and others a path. Types not listed produce no output.
	/// </summary>
	private void AppendArtifact(StringBuilder sb, IRenderArtifact renderArtifact, RenderOptions renderOptions)
	{
		switch (renderArtifact)
		{
			case RectangleArtifact rectangleArtifact:
				RenderRectangleArtifact(sb, rectangleArtifact);
				break;
			case TextFlowArtifact textFlowArtifact:
				RenderTextFlowArtifact(sb, textFlowArtifact, renderOptions);
				break;
			case LineArtifact lineArtifact:
				RenderLineArtifact(sb, lineArtifact);
				break;
			case ImageArtifact imageArtifact:
				RenderImageArtifact(sb, imageArtifact);
				break;
			case PieArtifact pieArtifact:
				RenderPieArtifact(sb, pieArtifact);
				break;
			case PathArtifact pathArtifact:
				RenderPathArtifact(sb, pathArtifact);
				break;
			case PathDataArtifact pathDataArtifact:
				RenderPathArtifact(sb, pathDataArtifact);
				break;
			case RoundedRectangleArtifact rectangleArtifact:
				if (rectangleArtifact.CornerRadius.IsUniform)
				{
					RenderRoundedRectangleArtifactUniform(sb, rectangleArtifact);
				}
				else
				{
					RenderRoundedRectangleArtifact(sb, rectangleArtifact);
				}
				break;
			case EllipseArtifact ellipse:
				RenderEllipseArtifact(sb, ellipse);
				break;
			case TriangleArtifact triangle:
				RenderTriangleArtifact(sb, triangle);
				break;
			case StarArtifact star:
				RenderStarArtifact(sb, star);
				break;
			case ChevronArtifact chevron:
				RenderChevronArtifact(sb, chevron);
				break;
			case IsoscelesTrapezoidArtifact trapezoid:
				RenderTrapezoidArtifact(sb, trapezoid);
				break;
			case MultiPathDataArtifact multiPathDataArtifact:
				RenderMultiPathGroup(sb, multiPathDataArtifact);
				break;
			case MultiPathArtifact multiPathArtifact:
				RenderMultiPathGroup(sb, multiPathArtifact);
				break;
			case PolygonArtifact polygonArtifact:
				RenderPolygonArtifact(sb, polygonArtifact);
				break;
			default:
				return;
		}
	}

	public string RenderClippedToString(Rectangle bounds, IEnumerable<IRenderArtifact> artifacts)
	{
		return RenderClippedToString(bounds, artifacts, RenderOptions.None);
	}

	public string RenderClippedToString(Rectangle bounds, IEnumerable<IRenderArtifact> artifacts, RenderOptions renderOptions)
	{
		var width = bounds.Width;
		var height = bounds.Height;
		using var _ = Profiler.NewProfilingSession("Render svg");
		// Without KeepSize the width and height are ten times the bounds while the viewBox stays
		// at the bounds: bounds 30 by 20 give a 300 by 200 document showing the same area.
		if (!renderOptions.HasFlag(RenderOptions.KeepSize))
		{

			width *= 10;
			height *= 10;
		}

		ts_stringBuilder ??= new StringBuilder(512);
		ts_stringBuilder.Clear();
		ts_stringBuilder.Append("<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"");
		ts_stringBuilder.AppendGeometry(bounds.X, bounds.Y, bounds.Width, bounds.Height, ' ');
		ts_stringBuilder.Append("\" width=\"");
		ts_stringBuilder.AppendGeometry(width);
		ts_stringBuilder.Append("\" height=\"");
		ts_stringBuilder.AppendGeometry(height);
		ts_stringBuilder.Append("\">\n");
		// Definitions must come before the artifacts so the ids they reference exist; the
		// artifacts are enumerated twice, once here and once in the loop, so the sequence has to
		// give the same items both times.
		ts_svgRendererDefinitions ??= new SvgRendererDefinitions(_fontNameGenerator);
		try
		{
			ts_svgRendererDefinitions.BuildAndAppendDefinitions(ts_stringBuilder, artifacts);
			foreach (var artifact in artifacts)
			{
				AppendArtifact(ts_stringBuilder, artifact, renderOptions);
			}
		}
		finally
		{
			// Clearing in finally resets the per-thread definitions even when a writer throws, so
			// the next document on this thread starts with none.
			ts_svgRendererDefinitions.Clear();
		}

		// Watermark it! :=)
		if (renderOptions.HasFlag(RenderOptions.DebugWatermark))
		{
			ts_stringBuilder.Append("<text transform=\"translate(");
			ts_stringBuilder.AppendGeometry(bounds.X, bounds.Y, separator: ',');
			ts_stringBuilder.Append(")\" x=\"10\" y=\"20\" style=\"fill:red;fill-opacity:0.4;font:bold 40px sans-serif\">SVG</text>\n");
		}

		ts_stringBuilder.Append("</svg>");
		// The builder is copied to a string and cleared again so the thread's next call begins
		// empty.
		var documentString = ts_stringBuilder.ToString();
		// Let's make sure this is ready for another cycle :)
		ts_stringBuilder.Clear();
		return documentString;
	}

	public async Task<Rectangle> Render(Stream stream, Rectangle initialBounds, IEnumerable<IRenderArtifact> artifacts, RenderOptions renderOptions)
	{
		// The draw bounds returned by the rendering module, not the initial bounds, set the
		// viewBox and are returned to the caller.
		var bounds = ArtifactRenderingModule.GetDrawBounds(initialBounds, artifacts);

		var svg = RenderClippedToString(bounds, artifacts, renderOptions);

		// The buffer is sized to the whole document and leaveOpen is true, so disposing the writer
		// flushes the text but leaves the caller's stream open.
		using var writer = new StreamWriter(stream, _encoding, svg.Length, true);

		await writer.WriteAsync(svg);
		return bounds;
	}

	public Task<Rectangle> Render(Stream stream, Rectangle initialBounds, IEnumerable<IRenderArtifact> artifacts)
	{
		return Render(stream, initialBounds, artifacts, RenderOptions.None);
	}

	public async Task<string> RenderToPath(IRenderArtifact artifact, string filePath, IFileSystem fileSystem, RenderOptions renderOptions)
	{
		using (var stream = fileSystem.OpenWrite(filePath))
		{
			// The single artifact's own draw bounds are the initial bounds, and the stream from
			// the file system is disposed once writing has finished.
			await Render(stream, artifact.GetDrawBounds(), [artifact], renderOptions);
		}
		return filePath;
	}

	public Task<string> RenderToPath(IRenderArtifact artifact, string filePath, IFileSystem fileSystem)
	{
		return RenderToPath(artifact, filePath, fileSystem, RenderOptions.None);
	}
	#endregion
}
