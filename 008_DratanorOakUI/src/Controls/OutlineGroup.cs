/*
 * Draws, for a set of objects, a dashed grey outline of each one's original bounds and a filled
 * teal preview of where it would sit under a transform, then turns those previews into a change
 * package. OutlineGroup is a Canvas that maps each IBoundsSource to one OutlineElement child and
 * keeps the union of all original bounds. SetPreviewMatrix applies one matrix to every element,
 * ResetPreview copies originals back, and GetPackageFromPreview reads each preview out again. An
 * element's preview stays Rectangle.Empty until ResetPreview or SetPreviewTransform is called on
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Controls
{
	/// <summary>
	/// Immutable IBoundsSource that pairs a page object key with a rectangle fixed at construction.
	/// </summary>
	public sealed class PageObjectBoundsSource : IBoundsSource
	{
		public PageObjectBoundsSource(Core.DocumentModel.PageObjectKey pageObjectKey, Rectangle bounds)
		{
			PageObjectKey = pageObjectKey;
			Bounds = bounds;
		}

		public Rectangle Bounds { get; }

		public Core.DocumentModel.PageObjectKey PageObjectKey { get; }
	}

	public sealed class OutlineElement : UIElement
	{
		/// <summary>
		/// Shared by every OutlineElement and frozen once in the static constructor, so instances
		/// never allocate or change brushes.
		/// </summary>
		private static Brush s_fill;
		private static Brush s_originalPenBrush;
		private static Brush s_penBrush;
		private readonly IScaleService _scaleService;
		private Rectangle _originalBounds = Rectangle.Empty;
		private Rectangle _previewBounds = Rectangle.Empty;

		/// <summary>
		/// Runs on first use of the type, so Application.Current must exist and hold a "Teal.Light"
		/// resource by then.
		/// </summary>
		static OutlineElement()
		{
			s_penBrush = (Brush)Application.Current.Resources["Teal.Light"];
			s_penBrush.Freeze();

			s_originalPenBrush = new SolidColorBrush(Color.FromArgb(255, 140, 140, 140));
			s_originalPenBrush.Freeze();

			s_fill = ((Brush)Application.Current.Resources["Teal.Light"]).Clone();
			s_fill.Opacity = 0.4D;
			s_fill.Freeze();
		}

		public OutlineElement(IScaleService scaleService)
		{
			_scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
		}

		public Rectangle OriginalBounds
		{
			get => _originalBounds;
			set => _originalBounds = value;
		}

		public Rectangle PreviewBounds => _previewBounds;

		/// <summary>
		/// The guideline set snaps the four edges to device pixels; the dash array is in multiples
		/// of pen thickness, so each dash is 2 hairlines long with 4-hairline gaps.
		/// </summary>
		private void RenderOriginal(DrawingContext drawingContext, double hairline)
		{
			var originalRect = _originalBounds.ToRect();

			var guidelines = new GuidelineSet();
			guidelines.GuidelinesX.Add(originalRect.Left);
			guidelines.GuidelinesX.Add(originalRect.Right);
			guidelines.GuidelinesY.Add(originalRect.Top);
			guidelines.GuidelinesY.Add(originalRect.Bottom);
			drawingContext.PushGuidelineSet(guidelines);

			var dashStyle = new DashStyle(new double[] {2, 4}, 0);

			// A stroke is centred on the edge, so shifting by half its width aligns it with the
			// pixel; with a hairline of 1 the rectangle moves by 0.5 in x and y.
			originalRect.Offset(hairline / 2, hairline / 2);
			var originalPen = new Pen(s_originalPenBrush, hairline);
			originalPen.DashStyle = dashStyle;
			drawingContext.DrawRectangle(null, originalPen, originalRect);

			// Pops the guideline set pushed above, so it does not affect RenderPreview.
			drawingContext.Pop();
		}

		private void RenderPreview(DrawingContext drawingContext, double hairline)
		{
			var rectPreview = _previewBounds.ToRect();
			rectPreview.Offset(hairline / 2, hairline / 2);

			var pen = new Pen(s_penBrush, hairline);
			drawingContext.DrawRectangle(s_fill, pen, rectPreview);
		}

		/// <summary>
		/// The original is drawn first so the translucent preview is painted over it.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			var hairline = _scaleService.Hairline;
			RenderOriginal(drawingContext, hairline);
			RenderPreview(drawingContext, hairline);
		}

		public void ResetPreview()
		{
			_previewBounds = _originalBounds;
			InvalidateVisual();
		}

		public void SetOriginalBounds(Rectangle bounds)
		{
		}

		/// <summary>
		/// Always transforms the original bounds, not the current preview, so calling this twice
		/// with the same matrix gives the same result rather than applying it twice.
		/// </summary>
		public void SetPreviewTransform(Matrix transformation)
		{
			_previewBounds = _originalBounds.Transform(transformation);
			InvalidateVisual();
		}
	}

	public sealed class OutlineGroup : Canvas
	{
		private readonly IScaleService _scaleService;
		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so each source can have only one outline.
		/// </summary>
		private readonly Dictionary<IBoundsSource, OutlineElement> _items = new Dictionary<IBoundsSource, OutlineElement>();
		private Rectangle _originalBounds = Rectangle.Empty;

		public OutlineGroup(IScaleService scaleService)
		{
			_scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
		}

		public Rectangle OriginalBounds => _originalBounds;

		/// <summary>
		/// Rebuilds the union from scratch: the first source's bounds seed it and each later one is
		/// merged in with Inflate.
		/// </summary>
		private void UpdateOriginalBounds()
		{
			var boundsSources = _items.Keys.ToArray();
			for (var index = 0; index < boundsSources.Length; index++)
			{
				var bounds = boundsSources[index].Bounds;
				if (index == 0)
				{
					_originalBounds = bounds;
				}
				else
				{
					_originalBounds = _originalBounds.Inflate(bounds);
				}
			}
		}

		public void ClearOutlines()
		{
			foreach (var kvp in _items)
			{
				Children.Remove(kvp.Value);
			}

			_items.Clear();
		}

		/// <summary>
		/// The element gets a copy of the bounds read now, so later changes on the source are not
		/// reflected; if Add throws on a duplicate source, no child is added.
		/// </summary>
		public void CreateOutline(IBoundsSource source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			var bounds = source.Bounds;
			var outlineElement = new OutlineElement(_scaleService)
			{
				OriginalBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height)
			};
			_items.Add(source, outlineElement);
			Children.Add(outlineElement);
			UpdateOriginalBounds();
		}

		/// <summary>
		/// Builds an immutable source-to-rectangle map from every element's current preview.
		/// </summary>
		public MultiBoundsChangePackage GetPackageFromPreview()
		{
			var builder = ImmutableDictionary.CreateBuilder<IBoundsSource, Rectangle>();
			foreach (var kvp in _items)
			{
				builder.Add(kvp.Key, kvp.Value.PreviewBounds);
			}

			return new MultiBoundsChangePackage(builder.ToImmutable());
		}

		public void ResetPreview()
		{
			foreach (var outlineElement in _items.Values)
			{
				outlineElement.ResetPreview();
			}
		}

		public void SetPreviewMatrix(Matrix matrix)
		{
			foreach (var outlineElement in _items.Values)
			{
				outlineElement.SetPreviewTransform(matrix);
			}
		}
	}
}
