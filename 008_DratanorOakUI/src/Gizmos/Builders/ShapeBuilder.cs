/*
 * Turns a shape element and its render result into a WPF visual: a centered Canvas sized to the
 * render bounds that holds one ShapeGizmo of the same size. The gizmo gets the constructor's
 * services plus the element's node path and shape type, and its child comes from building the
 * render result's child results through the shared root builder.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos.Builders
{
    public class ShapeBuilder : GizmoBuilderBase<ShapeElement>
    {
        private readonly BrushSelector _highlightBrushSelector;
        private readonly IHighlightPipeline _highlightPipeline;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IScaleService _scaleService;
        private readonly ISelectionPipeline _selectionPipeline;

        public ShapeBuilder(PageObjectKey pageObjectKey, IScaleService scaleService, ISelectionPipeline selectionPipeline, IHighlightPipeline highlightPipeline, BrushSelector highlightBrushSelector)
        {
            _pageObjectKey = pageObjectKey;
            _scaleService = scaleService;
            _selectionPipeline = selectionPipeline;
            _highlightPipeline = highlightPipeline;
            // Only scaleService and highlightBrushSelector are null-checked here, and a null for
            // either throws ArgumentNullException; the other arguments are stored as given.
            _scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            _highlightBrushSelector = highlightBrushSelector ?? throw new ArgumentNullException(nameof(highlightBrushSelector));
        }

        public override Foundation.Maybe<UIElement> OnBuild(ShapeElement element, Elements.Results.RenderResult renderResult, GizmoRootBuilder builder)
        {
            // Copies the element's margin side by side into a WPF Thickness, so the spacing sits
            // on the outer canvas rather than on the gizmo.
            var margin = new Thickness(element.Margin.Left, element.Margin.Top, element.Margin.Right, element.Margin.Bottom);

            var container = new Canvas
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = margin,
                Width = renderResult.RenderBounds.Width,
                Height = renderResult.RenderBounds.Height
            };
            // The gizmo matches the canvas size, so 120×40 bounds make both 120 wide and 40 high;
            // Child takes the first non-empty built child, or null when none builds.
            var gizmo = new ShapeGizmo(_pageObjectKey, element.NodePath, _scaleService, _selectionPipeline, _highlightPipeline, _highlightBrushSelector)
            {
                Width = renderResult.RenderBounds.Width,
                Height = renderResult.RenderBounds.Height,
                Child = renderResult.ChildResults.Select(builder.Build).NonEmpty().FirstOrDefault(),
                shapeType = element.ShapeType
            };
            // The gizmo is the canvas's single child, and the canvas is returned as the built
            // element.
            container.Children.Add(gizmo);
            return container;
        }
    }
}
