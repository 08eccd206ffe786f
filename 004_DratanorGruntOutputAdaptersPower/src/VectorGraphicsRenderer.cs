/*
 * Draws render artifacts onto a GDI+ Graphics surface as vector shapes, text flows and images. The
 * instance Render walks a RenderResult's artifacts in order and hands each to the static Render,
 * which dispatches on artifact type to a Draw method. Shape methods build a GraphicsPath from the
 * artifact bounds and pass it to DrawPolygon, which handles fill and border for all of them. Most
 * draw methods set the smoothing and interpolation modes before drawing, and those settings stay
 * on the Graphics for later artifacts. Borders thinner than one unit get their alpha faded by
 * ScaleBorderColor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using System.Linq;
using Dratanor.Elements.Results;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Rendering;
using Rectangle = Dratanor.Library.Geometry.Rectangle;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Pen = System.Drawing.Pen;
using HatchBrush = Dratanor.Elements.Primitives.HatchBrush;
using LineCap = Dratanor.Elements.LineCap;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public class VectorGraphicsRenderer : IGdiElementsRenderer
	{
		/// <summary>
		/// Dispatches on the artifact's runtime type. The first matching case wins, and artifact
		/// types that are not listed are skipped without drawing anything.
		/// </summary>
		public static void Render( IRenderArtifact artifact, Graphics graphics )
		{
			switch ( artifact )
			{
				case TextFlowArtifact textFlowArtifact:
					DrawTextFlowArtifact( graphics, textFlowArtifact );
					break;

				case EllipseArtifact ellipseArtifact:
					DrawEllipseArtifact( graphics, ellipseArtifact );
					break;

				case PieArtifact pieArtifact:
					DrawPieArtifact( graphics, pieArtifact );
					break;

				case RectangleArtifact rectangleArtifact:
					DrawRectangleArtifact( graphics, rectangleArtifact );
					break;

				case TriangleArtifact triangleArtifact:
					DrawTriangleArtifact( graphics, triangleArtifact );
					break;

				case RoundedRectangleArtifact roundedRectangleArtifact:
					DrawRoundedRectangleArtifact( graphics, roundedRectangleArtifact );
					break;

				case StarArtifact starArtifact:
					DrawStarArtifact( graphics, starArtifact );
					break;

				case LineArtifact lineArtifact:
					DrawLineArtifact( graphics, lineArtifact );
					break;

				case ChevronArtifact chevronArtifact:
					DrawChevronArtifact( graphics, chevronArtifact );
					break;

				case ImageArtifact imageArtifact:
					DrawImageArtifact( graphics, imageArtifact );
					break;

				case PathArtifact pathArtifact:
					DrawPathArtifact( graphics, pathArtifact );
					break;

				case IsoscelesTrapezoidArtifact isoscelesTrapezoidArtifact:
					DrawIsoscelesTrapezoidArtifact( graphics, isoscelesTrapezoidArtifact );
					break;

				case MultiPathArtifact multiPathArtifact:
					DrawMultiPathArtifact( graphics, multiPathArtifact );
					break;

				case PolygonArtifact polygonArtifact:
					DrawPolygonArtifact( graphics, polygonArtifact );
					break;
			}
		}

		/// <summary>
		/// Builds a right-pointing chevron whose tip sits skew units beyond the right edge at
		/// mid-height; unless Flat, the left edge is notched inward by the same skew. For bounds
		/// (0,0,100,40) and skew 10, the tip is (110,20) and the notch is (10,20).
		/// </summary>
		private static void DrawChevronArtifact( Graphics graphics, ChevronArtifact chevronArtifact )
		{
			if ( SizeIsZero( chevronArtifact.Bounds ) )
			{
				return;
			}

			var skew = (float)chevronArtifact.Skew;
			var flat = chevronArtifact.Flat;
			var rect = chevronArtifact.Bounds.Convert();
			using ( var gp = new GraphicsPath() )
			{
				var p1 = new PointF( rect.X, rect.Y );
				var p2 = new PointF( rect.X + rect.Width, rect.Y );
				var p3 = new PointF( rect.X + rect.Width + skew, rect.Y + ( rect.Height / 2 ) );
				var p4 = new PointF( rect.X + rect.Width, rect.Y + rect.Height );
				var p5 = new PointF( rect.X, rect.Y + rect.Height );

				gp.AddLine( p1, p2 );
				gp.AddLine( p2, p3 );
				gp.AddLine( p3, p4 );
				gp.AddLine( p4, p5 );
				if ( flat )
				{
					gp.AddLine( p5, p1 );
				}
				else
				{
					var p6 = new PointF( rect.X + skew, rect.Y + ( rect.Height / 2 ) );
					gp.AddLine( p5, p6 );
					gp.AddLine( p6, p1 );
				}
				gp.CloseFigure();
				DrawPolygon( graphics, gp, chevronArtifact );
			}
		}

		/// <summary>
		/// Fills and strokes an ellipse inscribed in the bounds. It returns early when neither the
		/// fill nor a border with positive thickness and a visible color would show.
		/// </summary>
		private static void DrawEllipseArtifact( Graphics graphics, EllipseArtifact ellipseArtifact )
		{
			if ( SizeIsZero( ellipseArtifact.Bounds ) )
			{
				return;
			}

			SetRenderModeSmooth( graphics );

			var fillVisible = IsColorVisible( ellipseArtifact.Fill );
			var borderVisible = !ellipseArtifact.Stroke.Thickness.IsLessThanOrCloseTo( 0 ) && IsColorVisible( ellipseArtifact.Stroke.Color );
			if ( !( fillVisible || borderVisible ) )
			{
				return;
			}

			var rect = ellipseArtifact.Bounds.Convert();
			if ( fillVisible )
			{
				graphics.FillEllipse( ellipseArtifact.Fill.ConvertToBrush(), rect );
			}

			if ( borderVisible )
			{
				using ( var pen = new Pen( ScaleBorderColor( ellipseArtifact.Stroke.Color, ellipseArtifact.Stroke.Thickness ), (float)ellipseArtifact.Stroke.Thickness ) )
				{
					graphics.DrawEllipse( pen, rect );
				}
			}
		}

		/// <summary>
		/// Decodes the image bytes on every call and stretches the image to fill the bounds; the
		/// decoded Image is disposed after drawing.
		/// </summary>
		private static void DrawImageArtifact( Graphics graphics, ImageArtifact imageArtifact )
		{
			if ( SizeIsZero( imageArtifact.Bounds ) )
			{
				return;
			}

			SetRenderModeSmooth( graphics );

			using ( var image = Image.FromStream( imageArtifact.ImageContent.GetStream() ) )
			{
				graphics.DrawImage( image, imageArtifact.Bounds.Convert() );
			}
		}

		/// <summary>
		/// Draws a trapezoid that fills the bounds, with one side shortened symmetrically;
		/// Orientation chooses which side.
		/// </summary>
		private static void DrawIsoscelesTrapezoidArtifact( Graphics graphics, IsoscelesTrapezoidArtifact isoscelesTrapezoidArtifact )
		{
			if ( SizeIsZero( isoscelesTrapezoidArtifact.Bounds ) )
			{
				return;
			}

			var orientation = isoscelesTrapezoidArtifact.Orientation;
			var narrowPercentage = (float)isoscelesTrapezoidArtifact.NarrowPercentage;
			var rect = isoscelesTrapezoidArtifact.Bounds.Convert();
			using ( var gp = new GraphicsPath() )
			{
				PointF p1, p2, p3, p4;
				// Fraction cut from each end of the shortened side. With NarrowPercentage 0.6 and
				// height 50, delta is 0.2, so for UP the left side runs from y+10 to y+40 while
				// the right side spans the full height.
				var delta = ( 1 - narrowPercentage ) / 2;

				// UP shortens the left side, RIGHT the top, DOWN the right and LEFT the bottom; in
				// each case the opposite side spans the full bounds.
				switch ( orientation )
				{
					case Position.UP:
					{
						var height = delta * rect.Height;
						p1 = new PointF( rect.X, rect.Y + height );
						p2 = new PointF( rect.X + rect.Width, rect.Y );
						p3 = new PointF( rect.X + rect.Width, rect.Y + rect.Height );
						p4 = new PointF( rect.X, rect.Y + rect.Height - height );
						break;
					}

					case Position.RIGHT:
					{
						var width = delta * rect.Width;
						p1 = new PointF( rect.X + width, rect.Y );
						p2 = new PointF( rect.X + rect.Width - width, rect.Y );
						p3 = new PointF( rect.X + rect.Width, rect.Y + rect.Height );
						p4 = new PointF( rect.X, rect.Y + rect.Height );
						break;
					}

					case Position.DOWN:
					{
						var height = delta * rect.Height;
						p1 = new PointF( rect.X, rect.Y );
						p2 = new PointF( rect.X + rect.Width, rect.Y + height );
						p3 = new PointF( rect.X + rect.Width, rect.Y + rect.Height - height );
						p4 = new PointF( rect.X, rect.Y + rect.Height );
						break;
					}

					case Position.LEFT:
					{
						var width = delta * rect.Width;
						p1 = new PointF( rect.X, rect.Y );
						p2 = new PointF( rect.X + rect.Width, rect.Y );
						p3 = new PointF( rect.X + rect.Width - width, rect.Y + rect.Height );
						p4 = new PointF( rect.X + width, rect.Y + rect.Height );
						break;
					}

					// Any other Position value throws, so nothing is drawn.
					default:
						throw new ArgumentException( "Unknow orientation type" );
				}

				gp.AddLine( p1, p2 );
				gp.AddLine( p2, p3 );
				gp.AddLine( p3, p4 );
				gp.AddLine( p4, p1 );
				DrawPolygon( graphics, gp, isoscelesTrapezoidArtifact );
			}
		}

		/// <summary>
		/// Strokes a straight line with the artifact's color, width, dash pattern and end caps. A
		/// thickness close to zero draws nothing, and no bounds check is made.
		/// </summary>
		private static void DrawLineArtifact( Graphics graphics, LineArtifact lineArtifact )
		{
			if ( lineArtifact.Thickness.IsCloseTo( 0 ) )
			{return;}

			SetRenderModeSmooth( graphics );
			using ( var pen = new Pen( lineArtifact.Color.Convert(), (float)lineArtifact.Thickness ) )
			{
				if ( !lineArtifact.Line.IsSolid )
				{
					pen.DashPattern = lineArtifact.Line.Definition;
				}
				pen.StartCap = lineArtifact.StartCap.Convert();
				pen.EndCap = lineArtifact.EndCap.Convert(); 
					

				graphics.DrawLine( pen, lineArtifact.StartPoint.Convert(), lineArtifact.EndPoint.Convert() );
			}
		}

		/// <summary>
		/// Draws each child geometry as its own PathArtifact that shares the parent's point and
		/// scale. Each one gets a solid fill of the child color, a solid line, flat caps and the
		/// child's stroke, and later children paint over earlier ones.
		/// </summary>
		private static void DrawMultiPathArtifact( Graphics graphics, MultiPathArtifact multiPathArtifact )
		{
			foreach ( var geometryItem in multiPathArtifact.PathGeometry.Children )
			{
				var pathArtifact = new PathArtifact(
					multiPathArtifact.Point,
					multiPathArtifact.Scale,
					0,
					new SolidColorBrush( geometryItem.Color ),
					Line.Solid,
					Dratanor.Elements.Primitives.Pen.Create( geometryItem.StrokeColor, geometryItem.StrokeWidth ),
					geometryItem.PathGeometry,
					LineCap.Flat,
					LineCap.Flat,
					null );

				DrawPathArtifact( graphics, pathArtifact );
			}
		}

		/// <summary>
		/// Draws a path geometry scaled and moved into place, skipping figures too small to see; a
		/// scale near zero draws nothing.
		/// </summary>
		private static void DrawPathArtifact( Graphics graphics, PathArtifact pathArtifact )
		{
			if ( pathArtifact.Scale.IsCloseTo( 0 ) )
			{
				return;
			}

			// A figure is kept only if its size times the scale exceeds 0.5, so at scale 0.1 a
			// figure of size 4 (giving 0.4) is dropped. The filtered sequence feeds both the
			// emptiness check and the drawing loop.
			var figuresToDraw = pathArtifact.PathGeometry.Figures
				.Where( f => FigureRenderer.SizeOfFigure( f ) * pathArtifact.Scale > c_figureSizeThresholdMin )
				.Memoize();

			if ( figuresToDraw.IsEmpty() )
			{
				return;
			}

			SetRenderModeSmooth( graphics );
			using ( var matrix = new Matrix() )
			using ( var gp = new GraphicsPath() )
			{
				// Matrix calls prepend by default, so each point is scaled first and then
				// translated. For example, (2,3) at scale 10 and position (100,50) lands on
				// (120,80).
				matrix.Translate( (float)pathArtifact.Position.X, (float)pathArtifact.Position.Y );
				matrix.Scale( (float)pathArtifact.Scale, (float)pathArtifact.Scale );

				foreach ( var figure in figuresToDraw )
				{
					FigureRenderer.DrawFigure( gp, figure );
				}
				gp.Transform( matrix );

				if ( IsColorVisible( pathArtifact.Fill ) )
				{
					using ( var brush = pathArtifact.Fill.ConvertToBrush() )
					{
						graphics.FillPath( brush, gp );
					}
				}

				// Stroke visibility is judged on the on-screen width. At or below 0.01 the border
				// is skipped, but the fill already drawn stays.
				var scaledStrokeWidth = pathArtifact.Stroke.Thickness * pathArtifact.Scale;
				if ( scaledStrokeWidth <= c_penStrokeThresholdMin )
				{
					return;
				}

				var borderColor = ScaleBorderColor( pathArtifact.Stroke.Color, scaledStrokeWidth );
				if ( borderColor.A <= 0 )
				{
					return;
				}

				// The pen uses the unscaled thickness because only the path points were
				// transformed, not the Graphics, so the pen width is not multiplied by the scale.
				using ( var pen = new Pen( borderColor, (float)pathArtifact.Stroke.Thickness ) )
				{
					if ( !pathArtifact.Line.IsSolid )
					{
						pen.DashPattern = pathArtifact.Line.Definition;
					}
					pen.StartCap = pathArtifact.StartCap.Convert();
					pen.EndCap = pathArtifact.EndCap.Convert();
					graphics.DrawPath( pen, gp );
				}
			}
		}

		/// <summary>
		/// Fills and strokes an elliptical wedge; the angles go straight to GDI+, which reads them
		/// as degrees clockwise from the x-axis.
		/// </summary>
		private static void DrawPieArtifact( Graphics graphics, PieArtifact pieArtifact )
		{
			if ( SizeIsZero( pieArtifact.Bounds ) )
			{
				return;
			}

			SetRenderModeSmooth( graphics );
			// A zero or negative span draws nothing; start 90 and end 30 give -60 and return.
			var sweepAngle = (float)( pieArtifact.EndAngle - pieArtifact.StartAngle );
			if ( sweepAngle <= 0 )
			{
				return;
			}

			var rect = pieArtifact.Bounds.Convert();
			if ( rect.Width <= 0 || rect.Height <= 0 )
			{
				return;
			}

			if ( IsColorVisible( pieArtifact.Fill ) )
			{
				graphics.FillPie( pieArtifact.Fill.ConvertToBrush(), rect.X, rect.Y, rect.Width, rect.Height, (float)pieArtifact.StartAngle, sweepAngle );
			}
			// The stroke needs a visible color and a thickness of at least 0.01, and unlike the
			// other shapes its alpha is not faded.
			if ( IsColorVisible( pieArtifact.Stroke.Color ) && pieArtifact.Stroke.Thickness >= c_penStrokeThresholdMin )
			{
				graphics.DrawPie( pieArtifact.Stroke.ConvertToPen(), rect.X, rect.Y, rect.Width, rect.Height, (float)pieArtifact.StartAngle, sweepAngle );
			}
		}

		/// <summary>
		/// Fills the outline through the artifact's points, and FillPath closes the open figure. No
		/// border is drawn, and no visibility or size check is made.
		/// </summary>
		private static void DrawPolygonArtifact( Graphics graphics, PolygonArtifact artifact )
		{
			SetRenderModeSmooth( graphics );
			using ( var path = new GraphicsPath() )
			{
				path.AddLines( artifact.Points.Select( x => x.Convert() ).ToArray() );
				var brush = artifact.Fill.ConvertToBrush();
				graphics.FillPath( brush, path );
			}
		}

		/// <summary>
		/// Shared fill-and-border step for shape artifacts whose outline is already in gp. The fill
		/// is skipped for invisible brushes. The border needs a thickness above roughly zero and a
		/// visible color, and its alpha is faded when it is thinner than 1.
		/// </summary>
		private static void DrawPolygon( Graphics graphics, GraphicsPath gp, IShapeArtifact shapeArtifact )
		{
			SetRenderModeSmooth( graphics );

			if ( IsColorVisible( shapeArtifact.Fill ) )
			{
				graphics.FillPath( shapeArtifact.Fill.ConvertToBrush(), gp );
			}

			if ( !shapeArtifact.Stroke.Thickness.IsLessThanOrCloseTo( 0 ) && IsColorVisible( shapeArtifact.Stroke.Color ) )
			{
				using ( var pen = new Pen( ScaleBorderColor( shapeArtifact.Stroke.Color, shapeArtifact.Stroke.Thickness ), (float)shapeArtifact.Stroke.Thickness ) )
				{
					if ( !shapeArtifact.BorderStyle.IsSolid )
					{
						// The custom dash style lets the border's own dash definition take effect.
						pen.DashStyle = DashStyle.Custom;
						pen.DashPattern = shapeArtifact.BorderStyle.Definition;
					}
					graphics.DrawPath( pen, gp );
				}
			}
		}

		/// <summary>
		/// Fills the bounds with hard edges and may add a smoothed border. It returns early only
		/// when the fill is invisible and the thickness is close to zero.
		/// </summary>
		private static void DrawRectangleArtifact( Graphics graphics, RectangleArtifact rectangleArtifact )
		{
			if ( SizeIsZero( rectangleArtifact.Bounds ) )
			{
				return;
			}

			var borderVisible = !rectangleArtifact.Stroke.Thickness.IsCloseTo( 0 );

			if ( !IsColorVisible( rectangleArtifact.Fill ) && !borderVisible )
			{
				return;
			}

			// Anti-aliasing is off for the fill so that axis-aligned edges land on whole pixels
			// instead of blending into their neighbours.
			SetRenderModeHard( graphics );

			var rect = rectangleArtifact.Bounds.Convert();
			var brush = rectangleArtifact.Fill.ConvertToBrush();

			graphics.FillRectangle( brush, rect.X, rect.Y, rect.Width, rect.Height );

			if ( borderVisible && rectangleArtifact.Stroke.Thickness > c_penStrokeThresholdMin )
			{
				using ( var pen = new Pen( ScaleBorderColor( rectangleArtifact.Stroke.Color, rectangleArtifact.Stroke.Thickness ), (float)rectangleArtifact.Stroke.Thickness ) )
				{
					// Smoothing is switched back on for the border and stays on for later
					// artifacts.
					SetRenderModeSmooth( graphics );

					graphics.DrawRectangle( pen, rect.X, rect.Y, rect.Width, rect.Height );
				}
			}
		}

		private static void DrawRoundedRectangleArtifact( Graphics graphics, RoundedRectangleArtifact roundedRectangleArtifact )
		{
			if ( SizeIsZero( roundedRectangleArtifact.Bounds ) )
			{
				return;
			}

			SetRenderModeSmooth( graphics );
			var r = roundedRectangleArtifact.Bounds.Convert();

			// Corner sizes start at 5 and are clamped to half the width and half the height so
			// opposite corners cannot overlap; an 8 by 30 rectangle gets kappa 4 and arcHeight 5.
			var kappa = 5f;
			var arcHeight = 5f;

			kappa = Math.Min( ( r.Right - r.Left ) / 2, kappa );
			arcHeight = Math.Min( ( r.Bottom - r.Top ) / 2, arcHeight );

			using ( var gp = new GraphicsPath() )
			{
				gp.AddLine( new PointF( r.Left + kappa, r.Top ), new PointF( r.Right - kappa, r.Top ) );
				// Each corner is a cubic Bézier whose two control points both sit on the sharp
				// corner, which rounds it without a true circular arc.
				gp.AddBezier( new PointF( r.Right - kappa, r.Top ), new PointF( r.Right, r.Top ), new PointF( r.Right, r.Top ), new PointF( r.Right, r.Top + arcHeight ) );
				gp.AddLine( new PointF( r.Right, r.Y + arcHeight ), new PointF( r.Right, r.Bottom - arcHeight ) );
				gp.AddBezier( new PointF( r.Right, r.Bottom - arcHeight ), new PointF( r.Right, r.Bottom ), new PointF( r.Right, r.Bottom ), new PointF( r.Right - kappa, r.Bottom ) );
				gp.AddLine( new PointF( r.Right - kappa, r.Bottom ), new PointF( r.Left + kappa, r.Bottom ) );
				gp.AddBezier( new PointF( r.Left + kappa, r.Bottom ), new PointF( r.Left, r.Bottom ), new PointF( r.Left, r.Bottom ), new PointF( r.Left, r.Bottom - arcHeight ) );
				gp.AddLine( new PointF( r.Left, r.Bottom - arcHeight ), new PointF( r.Left, r.Top + arcHeight ) );
				gp.AddBezier( new PointF( r.Left, r.Top + arcHeight ), new PointF( r.Left, r.Top ), new PointF( r.Left, r.Top ), new PointF( r.Left + kappa, r.Top ) );
				DrawPolygon( graphics, gp, roundedRectangleArtifact );
			}
		}

		private static void DrawStarArtifact( Graphics graphics, StarArtifact starArtifact )
		{
			if ( SizeIsZero( starArtifact.Bounds ) )
			{
				return;
			}

			SetRenderModeSmooth( graphics );

			var rect = starArtifact.Bounds.Convert();

			// A five-pointed star with inner vertices at half the outer radius, built on a unit
			// circle and then fitted to the bounds.
			int n = 5;
			float innerVertexDistanceFactor = 0.5f;
			// Outer radius after scaling is half the smaller side, so a 100 by 60 box puts the
			// tips 30 from the centre.
			float diameter = Math.Min( rect.Width, rect.Height ) / 2f;
			var outerPoints = new PointF[n];
			var innerPoints = new PointF[n];
			var alpha = (float)Math.PI / n;
			for ( int i = 0; i < n; i++ )
			{
				// Outer tips sit every 72 degrees, starting straight up; y is negated because
				// screen y grows downward. Inner points sit halfway between, at 36 degrees plus
				// multiples of 72.
				var outerX = (float)Math.Sin( i * 2 * alpha );
				var outerY = -(float)Math.Cos( i * 2 * alpha );
				outerPoints[i] = new PointF( outerX, outerY );
				var innerX = (float)Math.Sin( ( 1 + i * 2 ) * alpha ) * innerVertexDistanceFactor;
				var innerY = -(float)Math.Cos( ( 1 + i * 2 ) * alpha ) * innerVertexDistanceFactor;
				innerPoints[i] = new PointF( innerX, innerY );
			}

			using ( var gp = new GraphicsPath() )
			{
				for ( int i = 0; i < n; i++ )
				{
					var j = ( i + 1 ) % n;
					gp.AddLine( outerPoints[i], innerPoints[i] );
					gp.AddLine( innerPoints[i], outerPoints[j] );
				}

				// The graphics state is saved and restored around drawing. The path itself is
				// moved and scaled into place, so the stroke thickness is not scaled.
				var state = graphics.Save();
				using ( var matrix = new Matrix() )
				{
					// Prepended order again: the unit points are scaled by the radius first and
					// then moved to the centre of the bounds.
					matrix.Translate( rect.X + rect.Width / 2, rect.Y + rect.Height / 2 );
					matrix.Scale( diameter, diameter );
					gp.Transform( matrix );
				}

				DrawPolygon( graphics, gp, starArtifact );

				graphics.Restore( state );
			}
		}

		/// <summary>
		/// Hands all text layout and drawing to TextFlowGraphicsRenderer after turning smoothing
		/// on.
		/// </summary>
		private static void DrawTextFlowArtifact( Graphics graphics, TextFlowArtifact textFlowArtifact )
		{
			SetRenderModeSmooth( graphics );

			TextFlowGraphicsRenderer.DrawTextFlowArtifact( graphics, textFlowArtifact );

		}

		/// <summary>
		/// Upward-pointing triangle with its base along the bottom edge and its apex at the top
		/// centre.
		/// </summary>
		private static void DrawTriangleArtifact( Graphics graphics, TriangleArtifact triangleArtifact )
		{
			if ( SizeIsZero( triangleArtifact.Bounds ) )
			{
				return;
			}

			var rect = triangleArtifact.Bounds.Convert();

			using ( var gp = new GraphicsPath() )
			{
				var p1 = new PointF( rect.X, rect.Y + rect.Height );
				var p2 = new PointF( rect.X + rect.Width, rect.Y + rect.Height );
				var p3 = new PointF( rect.X + rect.Width / 2, rect.Y );

				gp.AddLine( p1, p3 );
				gp.AddLine( p3, p2 );
				gp.AddLine( p2, p1 );
				DrawPolygon( graphics, gp, triangleArtifact );
			}
		}

		private static bool IsColorVisible( global::Grunt.Chromatics.Color color )
		{return color.A > 0;}

		private static bool IsColorVisible( HatchBrush brush )
		{return IsColorVisible( brush.Foreground ) || IsColorVisible( brush.Background );}

		/// <summary>
		/// Only solid and hatch brushes are recognised, and any other brush kind reports invisible,
		/// so callers that check this skip its fill. A hatch counts as visible if either of its
		/// colors has any alpha.
		/// </summary>
		private static bool IsColorVisible( IBrush brush )
		{
			switch ( brush )
			{
				case SolidColorBrush colorBrush: return IsColorVisible( colorBrush );

				case HatchBrush hatchBrush: return IsColorVisible( hatchBrush );
			}
			return false;
		}

		private static bool IsColorVisible( SolidColorBrush brush )
		{return IsColorVisible( brush.Color );}

		/// <summary>
		/// Fades the alpha of borders thinner than 1 in proportion to where the thickness falls
		/// between 0.01 and 1. For alpha 255 and thickness 0.5 the percentage is 0.49/0.99 ≈ 0.495,
		/// giving alpha 126. A thickness of 1 or more keeps the color unchanged.
		/// </summary>
		private static Color ScaleBorderColor( global::Grunt.Chromatics.Color borderColor, double borderThickness )
		{
			var scaledBorderColor = borderColor.Convert();
			if ( borderThickness < c_penStrokeThresholdMax )
			{
				//scale border alpha with respect to border tickness
				var percentage = ( borderThickness - c_penStrokeThresholdMin ) / ( c_penStrokeThresholdMax - c_penStrokeThresholdMin );
				scaledBorderColor = Color.FromArgb( (byte)( borderColor.A * percentage + 0 * ( 1 - percentage ) ), borderColor.R, borderColor.G, borderColor.B );
			}
			return scaledBorderColor;
		}

		/// <summary>
		/// Crisp, unblended drawing, used only for rectangle fills.
		/// </summary>
		private static void SetRenderModeHard( Graphics graphics )
		{
			graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			graphics.SmoothingMode = SmoothingMode.None;
		}

		private static void SetRenderModeSmooth( Graphics graphics )
		{
			graphics.InterpolationMode = InterpolationMode.Bilinear;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
		}

		/// <summary>
		/// Only an exactly zero width or height counts; near-zero or negative sizes still pass.
		/// </summary>
		private static bool SizeIsZero( Rectangle bounds )
		{return bounds.Width == 0 || bounds.Height == 0;}

		/// <summary>
		/// Sets high-quality modes, then draws every artifact in the order
		/// GetOrderedArtifactsRecursive yields, so later ones paint over earlier ones. Draw methods
		/// reset smoothing and interpolation for themselves, and none of the shown ones change the
		/// text rendering hint.
		/// </summary>
		public void Render( Graphics graphics, RenderResult renderResult )
		{
			graphics.InterpolationMode = InterpolationMode.High;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			foreach ( var artifact in renderResult.GetOrderedArtifactsRecursive() )
			{
				Render( artifact, graphics );
			}
		}

		/// <summary>
		/// Figures smaller than 0.5 after scaling are skipped, strokes at or below 0.01 are
		/// dropped, and strokes under 1 are faded.
		/// </summary>
		private const float c_figureSizeThresholdMin = 0.5f;
		private const float c_penStrokeThresholdMax = 1f;
		private const float c_penStrokeThresholdMin = 0.01f;
	}
}
