/*
 * Turns a gauge element's render result into an interactive WPF element. OnBuild chooses the pie
 * or bar path from the element's gauge type. Each path wraps a gizmo sized to the render bounds in
 * a centered Canvas that carries the element's margin. It then passes the first child render
 * result back through the root builder to fill the gizmo's Child. The four constructor services
 * are held for the builder's lifetime and handed to every gizmo it creates.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Elements.Results;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos.Builders
{
    /// <summary>
    /// Creates gizmos for gauge objects
    /// </summary>
    public class GaugeBuilder : GizmoBuilderBase<GaugeElement>
    {
        private readonly GraphicShapeSelectionService _graphicShapeSelectionService;
        private readonly BrushSelector _highlightBrushSelector;
        private readonly IPipelineTarget<PageHighlightResult> _highlightManager;
        private readonly IScaleService _scaleService;

        /// <summary>
        /// Each dependency is null-checked here, so a missing service fails when the builder is
        /// constructed rather than later when a gauge is first built.
        /// </summary>
        public GaugeBuilder(GraphicShapeSelectionService graphicShapeSelectionService,
            IScaleService scaleService,
            IPipelineTarget<PageHighlightResult> highlightManager,
            BrushSelector highlightBrushSelector)
        {
            _scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            _highlightManager = highlightManager ?? throw new ArgumentNullException(nameof(highlightManager));
            _highlightBrushSelector = highlightBrushSelector ?? throw new ArgumentNullException(nameof(highlightBrushSelector));
            _graphicShapeSelectionService = graphicShapeSelectionService ?? throw new ArgumentNullException(nameof(graphicShapeSelectionService));
        }

        /// <summary>
        /// Bar gauges get a RectangularElementGizmo; the Canvas and the gizmo both take the render
        /// bounds' width and height, so the gizmo fills its host exactly.
        /// </summary>
        private UIElement BuildBar(GaugeElement element, RenderResult renderResult, GizmoRootBuilder builder)
        {
            // The element's margin is copied side by side into a WPF Thickness so it can be set on
            // the host Canvas.
            var margin = new Thickness(element.Margin.Left,
                                       element.Margin.Top,
                                       element.Margin.Right,
                                       element.Margin.Bottom);

            // WARNING: Do not change back to a WPF Grid.  This was changed to Canvas because the margin was applied multiple times and does not belong here anyway.
            var grid = new Canvas
                       {
                           VerticalAlignment = VerticalAlignment.Center,
                           HorizontalAlignment = HorizontalAlignment.Center,
                           Margin = margin,
                           Width = renderResult.RenderBounds.Width,
                           Height = renderResult.RenderBounds.Height
                       };

            // Only the first child render result is built into the gizmo; any further child
            // results are not looked at by this builder.
            var gizmo = new RectangularElementGizmo(_graphicShapeSelectionService, _scaleService, element.Identifier, _highlightManager, _highlightBrushSelector)
                        {
                            Width = renderResult.RenderBounds.Width,
                            Height = renderResult.RenderBounds.Height,
                            Child = builder.Build(renderResult.ChildResults.FirstOrDefault<RenderResult>())
                        };

            // The gizmo is added without Canvas.Left/Top, so it sits at the Canvas origin.
            grid.Children.Add(gizmo);

            return grid;
        }

        /// <summary>
        /// Same construction as BuildBar, differing only in creating a PieGizmo around the first
        /// child's built element.
        /// </summary>
        private UIElement BuildPie(GaugeElement element, RenderResult renderResult, GizmoRootBuilder builder)
        {
            var margin = new Thickness(element.Margin.Left,
                                       element.Margin.Top,
                                       element.Margin.Right,
                                       element.Margin.Bottom);

            // WARNING: Do not change back to a WPF Grid.  This was changed to Canvas because the margin was applied multiple times and does not belong here anyway.
            var grid = new Canvas
                       {
                           VerticalAlignment = VerticalAlignment.Center,
                           HorizontalAlignment = HorizontalAlignment.Center,
                           Margin = margin,
                           Width = renderResult.RenderBounds.Width,
                           Height = renderResult.RenderBounds.Height
                       };

            var gizmo = new PieGizmo(_graphicShapeSelectionService, _scaleService, element.Identifier, _highlightManager, _highlightBrushSelector)
            {
                Width = renderResult.RenderBounds.Width,
                Height = renderResult.RenderBounds.Height,
                Child = builder.Build(renderResult.ChildResults.FirstOrDefault<RenderResult>())
            };

            grid.Children.Add(gizmo);

            return grid;
        }

        /// <summary>
        /// The UIElement returned by either helper becomes the Maybe&lt;UIElement&gt; result
        /// through a conversion that the return type requires.
        /// </summary>
        public override Maybe<UIElement> OnBuild(GaugeElement element, RenderResult renderResult, GizmoRootBuilder builder)
        {
            switch (element.GaugeType)
            {
                case GaugeType.Pie:
                    return BuildPie(element, renderResult, builder);

                case GaugeType.Bar:
                    return BuildBar(element, renderResult, builder);

                default:
                    // Any GaugeType other than Pie or Bar stops the build with
                    // NotSupportedException, and the exception message includes the unsupported
                    // value.
                    throw new NotSupportedException($"GaugeType is not supported: [{element.GaugeType}]");
            }
        }
    }
}
