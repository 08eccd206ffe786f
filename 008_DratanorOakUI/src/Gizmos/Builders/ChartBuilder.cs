/*
 * Builds the on-canvas gizmo for a chart element from its render result. The gizmo is sized to the
 * rendered bounds and wraps the gizmos built for the chart's children, so those overlays sit
 * inside the chart's own outline. The page object key and both services are handed to every gizmo
 * it creates.
 */
using System;
using System.Windows;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos.Builders
{
    /// <summary>
    /// Lays the chart's gizmo (its highlight outline) over a chart, with the overlays of what the
    /// chart holds inside it.
    /// </summary>
    public sealed class ChartBuilder : GizmoBuilderBase<ChartElement>
    {
        private readonly IHighlightPipeline _highlightPipeline;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IScaleService _scaleService;

        public ChartBuilder(PageObjectKey pageObjectKey, IScaleService scaleService, IHighlightPipeline highlightPipeline)
        {
            _pageObjectKey = pageObjectKey;
            _scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            _highlightPipeline = highlightPipeline ?? throw new ArgumentNullException(nameof(highlightPipeline));
        }

        public override Maybe<UIElement> OnBuild(ChartElement element, RenderResult renderResult, GizmoRootBuilder builder)
        {
            // Children are built from the same render result through the root builder; when that
            // yields nothing, Child gets the Maybe's default value and the build still goes ahead.
            return new ChartGizmo(_pageObjectKey, element.NodePath, _scaleService, _highlightPipeline)
            {
                Width = renderResult.RenderBounds.Width,
                Height = renderResult.RenderBounds.Height,
                Child = builder.BuildChildren(renderResult).GetValueOrDefault()
            };
        }
    }
}
