/*
 * Draws a sequence of render artifacts onto a System.Drawing Graphics surface. The public Render
 * overloads set quality hints and hand each artifact to the static Render switch, which picks a
 * drawing method by the artifact's runtime type; a debug watermark may be drawn on top afterwards.
 * Most shape methods skip zero-size bounds, build a GraphicsPath and pass it to DrawPolygon, which
 * fills and strokes it from the artifact's brush and stroke. Each drawing method sets the
 * smoothing and interpolation modes itself, so those modes on the shared Graphics change from one
 * artifact to the next. Strokes thinner than one unit keep their width but are faded by
 * ScaleBorderColor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Modules;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using Color = Grunt.Chromatics.Color;
using Pen = System.Drawing.Pen;
using Rectangle = Dratanor.Library.Geometry.Rectangle;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	/// <summary>
	/// Stateless apart from the Graphics passed in: every drawing helper is static, and only the
	/// instance Render overloads and the watermark use the instance.
	/// </summary>
	public sealed class GdiGraphicsRenderer : IGdiElementsRenderer
	{
		/// <summary>
		/// Path figures whose size times the path scale is at or below this value are dropped by
		/// DrawPathArtifact.
		/// </summary>
		private const float c_figureSizeThresholdMin = 0.5f;
		/// <summary>
		/// Strokes at or above this thickness keep their full alpha in ScaleBorderColor; thinner
		/// ones are faded.
		/// </summary>
		private const float c_penStrokeThresholdMax = 1f;
		/// <summary>
		/// Lower end of the fade range, and also the minimum stroke thickness that path, pie and
		/// rectangle strokes need before they are drawn at all.
		/// </summary>
		private const float c_penStrokeThresholdMin = 0.01f;

		/// <summary>
		/// Artifact types that match no case fall through and draw nothing. Only text flows receive
		/// the debug options.
		/// </summary>
		public static void Render(IRenderArtifact artifact, Graphics graphics, DebugRenderOptions renderOptions)
		{
			switch (artifact)
			{
				case TextFlowArtifact textFlowArtifact:
					DrawTextFlowArtifact(graphics, textFlowArtifact, renderOptions);
					break;

				case EllipseArtifact ellipseArtifact:
					DrawEllipseArtifact(graphics, ellipseArtifact);
					break;

				case PieArtifact pieArtifact:
					DrawPieArtifact(graphics, pieArtifact);
					break;

				case RectangleArtifact rectangleArtifact:
					DrawRectangleArtifact(graphics, rectangleArtifact);
					break;

				case TriangleArtifact triangleArtifact:
					DrawTriangleArtifact(graphics, triangleArtifact);
					break;

				case RoundedRectangleArtifact roundedRectangleArtifact:
					DrawRoundedRectangleArtifact(graphics, roundedRectangleArtifact);
					break;

				case StarArtifact starArtifact:
					DrawStarArtifact(graphics, starArtifact);
					break;

				case LineArtifact lineArtifact:
					DrawLineArtifact(graphics, lineArtifact);
					break;

				case ChevronArtifact chevronArtifact:
					DrawChevronArtifact(graphics, chevronArtifact);
					break;

				case ImageArtifact imageArtifact:
					DrawImageArtifact(graphics, imageArtifact);
					break;

				case PathArtifact pathArtifact:
					DrawPathArtifact(graphics, pathArtifact);
					break;

				case IsoscelesTrapezoidArtifact isoscelesTrapezoidArtifact:
					DrawIsoscelesTrapezoidArtifact(graphics, isoscelesTrapezoidArtifact);
					break;

				case MultiPathArtifact multiPathArtifact:
					DrawMultiPathArtifact(graphics, multiPathArtifact);
					break;

				case PolygonArtifact polygonArtifact:
					DrawPolygonArtifact(graphics, polygonArtifact);
					break;
			}
		}

		private void AddDebugWaterMark(Graphics graphics, IEnumerable<IRenderArtifact> artifacts, DebugRenderOptions renderOptions)
		{
			// The watermark is drawn only when the Watermark flag is set, and any other flags may be
			// set with it.
			if ((renderOptions & DebugRenderOptions.Watermark) != DebugRenderOptions.Watermark)
				return;

			// The bounds cover every artifact, starting from an empty rectangle, so artifacts is
			// enumerated a second time here after the render loop.
			var bounds = ArtifactRenderingModule.GetDrawBounds(Rectangle.Empty, artifacts);
			var native = bounds.Convert();
			// Alpha 100 of 255 makes the blue label partly transparent over the content.
			var brush = new SolidBrush(System.Drawing.Color.FromArgb(100, 0, 0, 255));

			// The label sits 10 units right of and below the top-left corner of the combined
			// bounds.
			graphics.DrawString("GDI", new Font("Arial", 10, FontStyle.Bold), brush, native.X + 10, native.Y + 10);
		}

		private static void DrawChevronArtifact(Graphics graphics, ChevronArtifact chevronArtifact)
		{
			if ( SizeIsZero ( chevronArtifact.Bounds ) )
				return;

			// A chevron has at most six vertices; only the first written ones are drawn.
			Span<Dratanor.Library.Geometry.Point> vertices = stackalloc Dratanor.Library.Geometry.Point[6];
			// The method fills the span and reports how many entries it wrote; only that prefix is
			// valid.
			chevronArtifact.WriteChevronPoints(vertices, out var written);
			ImmutableArray<PointF> chevronPoints = vertices.Slice(0, written).ToArray().Select(point => point.Convert()).ToImmutableArray();

			using (GraphicsPath gp = new GraphicsPath())
			{
				// Joins each point to the next; with fewer than two points no line is added.
				for (int i = 1; i < chevronPoints.Length; i++)
				{
					gp.AddLine(chevronPoints[i - 1], chevronPoints[i]);
				}

				// Adds the closing edge from the last point back to the first.
				gp.CloseFigure();

				DrawPolygon(graphics, gp, chevronArtifact);
			}

		}

		private static void DrawEllipseArtifact(Graphics graphics, EllipseArtifact ellipseArtifact)
		{
			if (SizeIsZero(ellipseArtifact.Bounds))
				return;

			SetRenderModeSmooth(graphics);

			bool drawFill = IsColorVisible(ellipseArtifact.Fill);
			// The outline is drawn only if its thickness is clearly above zero and its colour has
			// any alpha.
			bool drawBrush = (!(ellipseArtifact.Stroke.Thickness.IsLessThanOrCloseTo(0.0)) && IsColorVisible(ellipseArtifact.Stroke.Color));

			// Returns before converting bounds when nothing would be painted.
			if (!drawFill && !drawBrush)
				return;

			RectangleF convertedBounds = ellipseArtifact.Bounds.Convert();

			if (drawFill)
				graphics.FillEllipse(ellipseArtifact.Fill.ConvertToBrush(), convertedBounds);

			if (drawBrush)
			{
				// Outlines under one unit keep their thickness but get a reduced alpha.
				using (var pen = new Pen(ScaleBorderColor(ellipseArtifact.Stroke.Color, ellipseArtifact.Stroke.Thickness), (float)ellipseArtifact.Stroke.Thickness))
				{
					graphics.DrawEllipse(pen, convertedBounds);
				}
			}
		}

		private static void DrawImageArtifact(Graphics graphics, ImageArtifact imageArtifact)
		{
			if (SizeIsZero(imageArtifact.Bounds))
				return;

			SetRenderModeSmooth(graphics);

			// The stored bytes are decoded into a new Image on every call and disposed once drawn;
			// the image is stretched to the bounds.
			using (Image image = Image.FromStream(new MemoryStream(imageArtifact.ImageContent.ToArray())))
			{
				graphics.DrawImage(image, imageArtifact.Bounds.Convert());
			}
		}

		private static void DrawIsoscelesTrapezoidArtifact(Graphics graphics, IsoscelesTrapezoidArtifact isoscelesTrapezoidArtifact)
		{
			if ( SizeIsZero ( isoscelesTrapezoidArtifact.Bounds ) )
				return;

			Position orientation = isoscelesTrapezoidArtifact.Orientation;
			float narrowPercentage = (float)isoscelesTrapezoidArtifact.NarrowPercentage;
			RectangleF bounds = isoscelesTrapezoidArtifact.Bounds.Convert();
			
			using (GraphicsPath gp = new GraphicsPath())
			{
				const float halfedge = 0.5f;
				// Half of the share removed from the narrow side, applied at both of its ends.
				// With NarrowPercentage 0.6, this is (1 - 0.6) * 0.5 = 0.2; for Top with height
				// 100, reduction is 20 and the left edge runs from Y+20 to Y+80, 60% of the full
				// right edge.
				float narrowReduction = (1.0f - narrowPercentage) * halfedge;
				float reduction;
				PointF point1, point2, point3, point4;
				switch (orientation)
				{
					// Top narrows the left edge, Right the top edge, Bottom the right edge and
					// Left the bottom edge; the opposite edge keeps the full bounds length.
					case Position.Top:
						reduction = narrowReduction * bounds.Height;
						point1 = new PointF(bounds.X, bounds.Y + reduction);
						point2 = new PointF(bounds.X + bounds.Width, bounds.Y);
						point3 = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
						point4 = new PointF(bounds.X, bounds.Y + bounds.Height - reduction);
						break;
					case Position.Right:
						reduction = narrowReduction * bounds.Width;
						point1 = new PointF(bounds.X + reduction, bounds.Y);
						point2 = new PointF(bounds.X + bounds.Width - reduction, bounds.Y);
						point3 = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
						point4 = new PointF(bounds.X, bounds.Y + bounds.Height);
						break;
					case Position.Bottom:
						reduction = narrowReduction * bounds.Height;
						point1 = new PointF(bounds.X, bounds.Y);
						point2 = new PointF(bounds.X + bounds.Width, bounds.Y + reduction);
						point3 = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height - reduction);
						point4 = new PointF(bounds.X, bounds.Y + bounds.Height);
						break;
					case Position.Left:
						reduction = narrowReduction * bounds.Width;
						point1 = new PointF(bounds.X, bounds.Y);
						point2 = new PointF(bounds.X + bounds.Width, bounds.Y);
						point3 = new PointF(bounds.X + bounds.Width - reduction, bounds.Y + bounds.Height);
						point4 = new PointF(bounds.X + reduction, bounds.Y + bounds.Height);
						break;
					default:
						// Any other Position value stops rendering with an exception.
						throw new ArgumentException("Unknow orientation type");
				}
				
				// The four edges end at point1 again, so the outline closes without a CloseFigure
				// call.
				gp.AddLine(point1, point2);
				gp.AddLine(point2, point3);
				gp.AddLine(point3, point4);
				gp.AddLine(point4, point1);
				
				DrawPolygon(graphics, gp, isoscelesTrapezoidArtifact);
			}
		}

		private static void DrawLineArtifact(Graphics graphics, LineArtifact lineArtifact)
		{
			// Only a near-zero thickness is skipped; there is no bounds or colour check for lines.
			if (lineArtifact.Thickness.IsCloseTo(0.0))
				return;

			SetRenderModeSmooth(graphics);

			using (var pen = new System.Drawing.Pen(lineArtifact.Color.Convert(), (float)lineArtifact.Thickness))
			{
				// Dashed lines take their dash pattern from the line definition; solid lines keep
				// the pen's default style.
				if (!lineArtifact.Line.IsSolid)
					pen.DashPattern = lineArtifact.Line.Definition.ToArray();
				
				pen.StartCap = lineArtifact.StartCap.Convert();
				pen.EndCap = lineArtifact.EndCap.Convert();
				
				graphics.DrawLine(pen, lineArtifact.StartPoint.Convert(), lineArtifact.EndPoint.Convert());
			}
		}

		private static void DrawMultiPathArtifact(Graphics graphics, MultiPathArtifact multiPathArtifact)
		{
			foreach ( MultiPathGeometryItem item in multiPathArtifact.PathGeometry.Children )
			{
				// Each child becomes its own path artifact sharing the parent's position and
				// scale, with the child's fill colour, stroke colour and width, and a solid line.
				// Children are drawn in order, so later ones paint over earlier ones.
				PathArtifact sub = new PathArtifact ( multiPathArtifact.Point, multiPathArtifact.Scale, 0, new SolidColorBrush ( item.Color ), Dratanor.Elements.Primitives.Line.Solid, Dratanor.Elements.Primitives.Pen.Create ( item.StrokeColor, item.StrokeWidth ), item.PathGeometry );

				DrawPathArtifact(graphics, sub);
			}
		}

		private static void DrawPathArtifact(Graphics graphics, PathArtifact pathArtifact)
		{
			// A zero scale would collapse every figure to a point, so nothing is drawn.
			if (pathArtifact.Scale.IsCloseTo(0))
				return;

			// Figures too small to show once scaled are left out; Memoize is applied because the
			// result is both tested with IsEmpty and iterated.
			IEnumerable<Figure> visibleFigures = pathArtifact.PathGeometry.Figures.Where(f => FigureRenderer.SizeOfFigure(f) * pathArtifact.Scale > c_figureSizeThresholdMin).Memoize();

			if (visibleFigures.IsEmpty())
				return;

			SetRenderModeSmooth(graphics);

			using (Matrix matrix = new Matrix())
			{
				using (GraphicsPath gp = new GraphicsPath())
				{
					// Scale is prepended after the translation, so points are scaled first and
					// then moved: with scale 2 and position (100, 50), the figure point (10, 0)
					// lands at (120, 50).
					matrix.Translate((float)pathArtifact.Position.X ,(float)pathArtifact.Position.Y);
					matrix.Scale((float)pathArtifact.Scale, (float)pathArtifact.Scale);
					
					foreach (Figure fig in visibleFigures)
						FigureRenderer.DrawFigure(gp, fig);
					
					// Only the path's coordinates are transformed; the Graphics transform is
					// untouched, so the pen width is not multiplied by the scale.
					gp.Transform(matrix);
				
					if (IsColorVisible(pathArtifact.Fill))
					{
						using (Brush brush = pathArtifact.Fill.ConvertToBrush())
							graphics.FillPath(brush, gp);
					}

					// The stroke is judged by its thickness after scaling; at or below 0.01 only
					// the fill is drawn, and returning here still disposes the path and matrix.
					double scaledThickness = pathArtifact.Stroke.Thickness * pathArtifact.Scale;
					if (scaledThickness <= c_penStrokeThresholdMin)
						return;
			
					// The fade uses the scaled thickness, while the pen below is created with the
					// unscaled thickness.
					System.Drawing.Color scaledColor = ScaleBorderColor(pathArtifact.Stroke.Color, scaledThickness);
			
					// Fading can take the alpha to zero, in which case drawing the stroke would
					// paint nothing.
					if (scaledColor.A <= 0)
						return;
			
					using (var pen = new Pen(scaledColor, (float)pathArtifact.Stroke.Thickness))
					{
						if (! pathArtifact.Line.IsSolid)
							pen.DashPattern = pathArtifact.Line.Definition.ToArray();
						pen.StartCap = pathArtifact.StartCap.Convert();
						pen.EndCap = pathArtifact.EndCap.Convert();
			
						graphics.DrawPath(pen, gp);
					}
				}
			}
		}

		private static void DrawPieArtifact(Graphics graphics, PieArtifact pieArtifact)
		{
			if (SizeIsZero(pieArtifact.Bounds))
				return;

			SetRenderModeSmooth(graphics);

			// GDI+ takes the start angle and a sweep, both in degrees; the artifact's end angle
			// becomes a sweep here. An end angle at or before the start draws nothing.
			var sweepAngle = (float)(pieArtifact.EndAngle - pieArtifact.StartAngle);

			if (sweepAngle <= 0)
				return;

			RectangleF bounds = pieArtifact.Bounds.Convert();

			// A second guard after conversion, since SizeIsZero catches only exactly zero sizes
			// and not negative ones.
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;

			if (IsColorVisible(pieArtifact.Fill))
				graphics.FillPie(pieArtifact.Fill.ConvertToBrush(), bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)pieArtifact.StartAngle, sweepAngle);

			// The stroke needs a visible colour and a thickness of at least 0.01; unlike other
			// shapes, no thickness fade is applied here.
			if (IsColorVisible(pieArtifact.Stroke.Color) && pieArtifact.Stroke.Thickness >= c_penStrokeThresholdMin)
				graphics.DrawPie(pieArtifact.Stroke.ConvertToPen(), bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)pieArtifact.StartAngle, sweepAngle);
		}

		private static void DrawPolygonArtifact(Graphics graphics, PolygonArtifact artifact)
		{
			// Fill only: no size check and no stroke. FillPath fills the connected points as a
			// closed shape.
			SetRenderModeSmooth(graphics);
		
			using (GraphicsPath gp = new GraphicsPath())
			{
				gp.AddLines(artifact.Points.Select(x => x.Convert()).ToArray());
				var fillBrush = artifact.Fill.ConvertToBrush();
				graphics.FillPath(fillBrush, gp);
			}
		}

		/// <summary>
		/// Shared fill-and-stroke step for shapes whose outline is already in gp; it sets smoothing
		/// itself, so callers need not.
		/// </summary>
		private static void DrawPolygon(Graphics graphics, GraphicsPath gp, IShapeArtifact shapeArtifact)
		{
			SetRenderModeSmooth(graphics);
			
			if (IsColorVisible(shapeArtifact.Fill))
				graphics.FillPath(shapeArtifact.Fill.ConvertToBrush(), gp);

			// Same stroke test as the ellipse: thickness clearly above zero and a colour with some
			// alpha.
			if (!shapeArtifact.Stroke.Thickness.IsLessThanOrCloseTo(0.0) && IsColorVisible(shapeArtifact.Stroke.Color))
			{
				using (var pen = new Pen(ScaleBorderColor(shapeArtifact.Stroke.Color, shapeArtifact.Stroke.Thickness), (float)shapeArtifact.Stroke.Thickness))
				{
					if (!shapeArtifact.BorderStyle.IsSolid)
					{
						//n.b. Leaving Pen StartCap and EndCap to default value of Flat, as per PowerPoint implementation.
						pen.DashStyle = DashStyle.Custom;
						pen.DashPattern = shapeArtifact.BorderStyle.Definition.ToArray();
					}
		
					graphics.DrawPath(pen, gp);
				}
			}
		}

		private static void DrawRectangleArtifact(Graphics graphics, RectangleArtifact rectangleArtifact)
		{
			if (SizeIsZero(rectangleArtifact.Bounds))
				return;

			bool drawFill = IsColorVisible(rectangleArtifact.Fill);
			// The stroke flag here tests only thickness, not stroke colour.
			bool drawBrush = !rectangleArtifact.Stroke.Thickness.IsCloseTo(0.0);

			if (!drawFill && !drawBrush)
				return;

			// Aliased mode for the fill gives crisp, pixel-aligned edges; smoothing is switched
			// back on just for the outline below.
			SetRenderModeHard(graphics);

			RectangleF bounds = rectangleArtifact.Bounds.Convert();

			Brush fillBrush = rectangleArtifact.Fill.ConvertToBrush();
			graphics.FillRectangle(fillBrush, bounds.X, bounds.Y, bounds.Width, bounds.Height);

			// The outline also needs a thickness above 0.01, and its alpha fades when thinner than
			// one unit.
			if (drawBrush && rectangleArtifact.Stroke.Thickness > c_penStrokeThresholdMin)
			{
				using (var pen = new Pen(ScaleBorderColor(rectangleArtifact.Stroke.Color, rectangleArtifact.Stroke.Thickness), (float)rectangleArtifact.Stroke.Thickness))
				{
					SetRenderModeSmooth(graphics);
					graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
				}
			}
		}

		private static void DrawRoundedRectangleArtifact(Graphics graphics, RoundedRectangleArtifact roundedRectangleArtifact)
		{
			if ( SizeIsZero ( roundedRectangleArtifact.Bounds ) )
				return;

			SetRenderModeSmooth(graphics);

			RectangleF convertedBounds = roundedRectangleArtifact.Bounds.Convert();
			
			// Corner rounding is fixed at 5 units and capped at half the width and height, so a
			// 6-wide rectangle gets 3-unit horizontal rounding and a top edge of zero length.
			float verticalCornerRounding = 5;
			float horizontalCornerRounding = 5;

			horizontalCornerRounding = Math.Min((convertedBounds.Right - convertedBounds.Left) / 2, horizontalCornerRounding);
			verticalCornerRounding = Math.Min((convertedBounds.Bottom - convertedBounds.Top) / 2, verticalCornerRounding);
			
			using (GraphicsPath gp = new GraphicsPath())
			{
				// The outline runs clockwise from the top edge; each corner is a cubic Bezier
				// whose two control points both sit on the corner itself, and each segment starts
				// where the last ended, so the figure joins up back at the start.
				gp.AddLine(new PointF(convertedBounds.Left + horizontalCornerRounding, convertedBounds.Top), 
					new PointF(convertedBounds.Right - horizontalCornerRounding, convertedBounds.Top));            				
				
				gp.AddBezier(new PointF(convertedBounds.Right - horizontalCornerRounding, convertedBounds.Top), 
					new PointF(convertedBounds.Right, convertedBounds.Top), 
					new PointF(convertedBounds.Right, convertedBounds.Top), 
					new PointF(convertedBounds.Right, convertedBounds.Top + verticalCornerRounding));
				
				gp.AddLine(new PointF(convertedBounds.Right, convertedBounds.Y + verticalCornerRounding), 
					new PointF(convertedBounds.Right, convertedBounds.Bottom - verticalCornerRounding));
				
				gp.AddBezier(new PointF(convertedBounds.Right, convertedBounds.Bottom - verticalCornerRounding),
					new PointF(convertedBounds.Right, convertedBounds.Bottom), 
					new PointF(convertedBounds.Right, convertedBounds.Bottom), 
					new PointF(convertedBounds.Right - horizontalCornerRounding, convertedBounds.Bottom));
				
				gp.AddLine(new PointF(convertedBounds.Right - horizontalCornerRounding, convertedBounds.Bottom), 
					new PointF(convertedBounds.Left + horizontalCornerRounding, convertedBounds.Bottom));
				
				gp.AddBezier(new PointF(convertedBounds.Left + horizontalCornerRounding, convertedBounds.Bottom),
					new PointF(convertedBounds.Left, convertedBounds.Bottom), 
					new PointF(convertedBounds.Left, convertedBounds.Bottom), 
					new PointF(convertedBounds.Left, convertedBounds.Bottom - verticalCornerRounding));
				
				gp.AddLine(new PointF(convertedBounds.Left, convertedBounds.Bottom - verticalCornerRounding),
					new PointF(convertedBounds.Left, convertedBounds.Top + verticalCornerRounding));
				
				gp.AddBezier(new PointF(convertedBounds.Left, convertedBounds.Top + verticalCornerRounding), 
					new PointF(convertedBounds.Left, convertedBounds.Top), 
					new PointF(convertedBounds.Left, convertedBounds.Top), 
					new PointF(convertedBounds.Left + horizontalCornerRounding, convertedBounds.Top));
				
				DrawPolygon(graphics, gp, roundedRectangleArtifact);
			}
		}

		private static void DrawStarArtifact(Graphics graphics, StarArtifact starArtifact)
		{
			if ( SizeIsZero ( starArtifact.Bounds ))
				return;
			
			SetRenderModeSmooth(graphics);
			
			RectangleF convertedBounds = starArtifact.Bounds.Convert();
			
			const int nPoints = 5;
			const float radiusRelation = 0.5f;
			// Half the shorter side; it scales the unit-radius star, so it is the outer radius
			// after the transform.
			var innerRadius = Math.Min(convertedBounds.Width, convertedBounds.Height)/2;
			PointF[] outerPoints = new PointF[nPoints];
			PointF[] innerPoints = new PointF[nPoints];
			// Pi / 5, or 36 degrees: outer points sit at even multiples (every 72 degrees) and
			// inner points at odd multiples.
			var angIncForLoop = (float)Math.PI/nPoints;
			
			for (int forLoop=0; forLoop<nPoints; forLoop++)
			{
				// Angle zero gives (0, -1), so the first point is at the top, as y grows downward
				// in GDI+. For the second point, 72 degrees gives about (0.951, -0.309).
				var x = (float)(Math.Sin(forLoop*2*angIncForLoop));
				var y = (float)(-Math.Cos(forLoop*2*angIncForLoop));
				outerPoints[forLoop] = new PointF(x, y);
				
				// Inner points lie on a circle of half the outer radius.
				var x2 = (float)(Math.Sin((1+forLoop*2)*angIncForLoop))*radiusRelation;
				var y2 = (float)(-Math.Cos((1+forLoop*2)*angIncForLoop))*radiusRelation;
				innerPoints[forLoop] = new PointF(x2, y2);
			}
			
			using (GraphicsPath gp = new GraphicsPath())
			{
				// Alternates outer, inner, next outer; the modulo wraps the last inner point back
				// to the first outer one, giving ten edges.
				for (int forLoop = 0; forLoop < nPoints; forLoop++)
				{
					var next = (forLoop + 1) % nPoints;

					gp.AddLine(outerPoints[forLoop], innerPoints[forLoop]);
					gp.AddLine(innerPoints[forLoop], outerPoints[next]);
				}

				// The star points lie on a unit circle centred on the origin. Translating the path
				// to the centre of the bounds and scaling it by half the shorter side places the
				// star. The pen width is not scaled, because only the path is transformed.
				GraphicsState gs = graphics.Save();
				using (Matrix matrix = new Matrix())
				{
					matrix.Translate(convertedBounds.X + convertedBounds.Width / 2, convertedBounds.Y + convertedBounds.Height / 2);
					matrix.Scale(innerRadius, innerRadius);
					gp.Transform(matrix);
				}
				DrawPolygon(graphics, gp, starArtifact);
				graphics.Restore(gs);
			}
		}
		
		private static void DrawTextFlowArtifact(Graphics graphics, TextFlowArtifact textFlowArtifact, DebugRenderOptions renderOptions)
		{
			// Smoothing is set here before the text renderer draws; the debug options are passed
			// through.
			SetRenderModeSmooth(graphics);

			TextFlowGraphicsRenderer.DrawTextFlowArtifact(graphics, textFlowArtifact, renderOptions);
		}

		private static void DrawTriangleArtifact(Graphics graphics, TriangleArtifact triangleArtifact)
		{
			if ( SizeIsZero ( triangleArtifact.Bounds ) )
				return;

			RectangleF bounds = triangleArtifact.Bounds.Convert();

			// Base along the bottom edge and apex at the top centre; the third edge returns to p1,
			// closing the outline.
			var p1 = new PointF(bounds.X, bounds.Y + bounds.Height);
			var p2 = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			var p3 = new PointF(bounds.X + (bounds.Width / 2), bounds.Y);

			using (GraphicsPath gp = new GraphicsPath())
			{
				gp.AddLine(p1, p3);
				gp.AddLine(p3, p2);
				gp.AddLine(p2, p1);

				DrawPolygon(graphics, gp, triangleArtifact);
			}
		}

		private static bool IsColorVisible(Color color)
		{
			// We only support solid colors for now, SOME colors are just pure invisible, lets ignore those
			return color.A > 0;
		}

		/// <summary>
		/// A hatch counts as visible when either of its two colours has any alpha.
		/// </summary>
		private static bool IsColorVisible(Dratanor.Elements.Primitives.HatchBrush brush)
		{
			return IsColorVisible(brush.ForegroundColor) || IsColorVisible(brush.BackgroundColor);
		}

		/// <summary>
		/// Brush types other than solid and hatch count as invisible, so callers that test
		/// visibility skip their fill.
		/// </summary>
		private static bool IsColorVisible(Dratanor.Elements.Primitives.IBrush brush)
		{
			switch (brush)
			{
				case SolidColorBrush solidColorBrush:
					return IsColorVisible(solidColorBrush);

				case Dratanor.Elements.Primitives.HatchBrush hatchBrush:
					return IsColorVisible(hatchBrush);
			}

			return false;
		}

		private static bool IsColorVisible(SolidColorBrush brush)
		{
			return IsColorVisible(brush.Color);
		}

		/// <summary>
		/// Below one unit the alpha is scaled by (thickness - 0.01) / 0.99, from full at 1 toward
		/// zero at 0.01. With alpha 255 and thickness 0.505, the factor is 0.5 and the byte cast
		/// gives 127.
		/// </summary>
		private static System.Drawing.Color ScaleBorderColor(Color borderColor, double borderThickness)
		{
			System.Drawing.Color gdiColor = borderColor.Convert();
			
			if (borderThickness < c_penStrokeThresholdMax)
			{
				double thicknessFactor = ((borderThickness - c_penStrokeThresholdMin) / (c_penStrokeThresholdMax - c_penStrokeThresholdMin));
				gdiColor = System.Drawing.Color.FromArgb((byte)(borderColor.A * thicknessFactor + 0.0 * (1.0 - thicknessFactor)), borderColor.R, borderColor.G, borderColor.B);
			}

			return gdiColor;
		}
		
		/// <summary>
		/// Nearest-neighbour sampling with no antialiasing; used only for rectangle fills.
		/// </summary>
		private static void SetRenderModeHard(Graphics graphics)
		{
			graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			graphics.SmoothingMode = SmoothingMode.None;
		}

		/// <summary>
		/// Bilinear sampling with antialiasing; used by almost every shape, image and text.
		/// </summary>
		private static void SetRenderModeSmooth(Graphics graphics)
		{
			graphics.InterpolationMode = InterpolationMode.Bilinear;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
		}

		/// <summary>
		/// Only exactly zero width or height counts; negative sizes pass this check.
		/// </summary>
		private static bool SizeIsZero(Rectangle bounds)
		{
			return bounds.Width == 0 || bounds.Height == 0;
		}

		/// <summary>
		/// Renders with no debug options, so no watermark is drawn.
		/// </summary>
		public void Render(Graphics graphics, IEnumerable<IRenderArtifact> artifacts)
		{
			Render(graphics, artifacts, DebugRenderOptions.None);
		}
		
		public void Render(Graphics graphics, IEnumerable<IRenderArtifact> artifacts, DebugRenderOptions renderOptions)
		{
            // These hints hold only until the first artifact sets its own modes; the text
            // rendering hint is not changed by any drawing method, so it applies to all text.
            graphics.InterpolationMode = InterpolationMode.High;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
			
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

			foreach (var artifact in artifacts)
			{
                Render(artifact, graphics, renderOptions);
			}
			
			// Drawn after the loop so the label lands on top of every artifact.
			AddDebugWaterMark(graphics, artifacts, renderOptions);
		}
	}
}
