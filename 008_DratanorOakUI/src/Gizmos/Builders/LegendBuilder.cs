/*
 * Builds the on-canvas gizmo for a chart legend from its render result, sized to the rendered
 * bounds. Unlike the chart builder it builds no child gizmos, so nothing nested inside a legend
 * gets an overlay of its own.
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
    /// Lays the legend's gizmo (its highlight outline) over a chart's legend.
    /// </summary>
    public sealed class LegendBuilder : GizmoBuilderBase<LegendElement>
    {
        private readonly IHighlightPipeline _highlightPipeline;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IScaleService _scaleService;

        public LegendBuilder(PageObjectKey pageObjectKey, IScaleService scaleService, IHighlightPipeline highlightPipeline)
        {
            _pageObjectKey = pageObjectKey;
            _scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            _highlightPipeline = highlightPipeline ?? throw new ArgumentNullException(nameof(highlightPipeline));
        }

        public override Maybe<UIElement> OnBuild(LegendElement element, RenderResult renderResult, GizmoRootBuilder builder)
        {
            // Width and height come straight from the render bounds, so the gizmo covers exactly
            // the area the legend was drawn into; no position is set here.
            return new ChartLegendGizmo(_pageObjectKey, element.NodePath, _scaleService, _highlightPipeline)
            {
                Width = renderResult.RenderBounds.Width,
                Height = renderResult.RenderBounds.Height
            };
        }
    }
}
