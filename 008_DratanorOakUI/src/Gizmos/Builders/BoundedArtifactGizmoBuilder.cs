/*
 * Creates a gizmo element sized and placed over a render artifact on a canvas. Bounds come from
 * the gizmo source when it implements IGizmoBounds, else from the artifact's Bounds when it is an
 * IBoundedArtifact, else from GetDrawBounds. The selection service, scale service, highlight
 * target and brush selector are passed to every gizmo it builds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Elements;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos.Builders
{
	public sealed class BoundedArtifactGizmoBuilder : IGizmoArtifactBuilder
	{
		private readonly GraphicShapeSelectionService _graphicShapeSelectionService;

		private readonly BrushSelector _highlightBrushSelector;

		private readonly IPipelineTarget<PageHighlightResult> _highlightManager;

		private readonly IScaleService _scaleService;

		public BoundedArtifactGizmoBuilder(GraphicShapeSelectionService graphicShapeSelectionService, IScaleService scaleService, IPipelineTarget<PageHighlightResult> highlightManager, BrushSelector highlightBrushSelector)
		{
			_scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
			_highlightManager = highlightManager ?? throw new ArgumentNullException(nameof(highlightManager));
			_highlightBrushSelector = highlightBrushSelector ?? throw new ArgumentNullException(nameof(highlightBrushSelector));
			_graphicShapeSelectionService = graphicShapeSelectionService;
		}

		public UIElement Build(IRenderArtifact artifact, IGizmoSource source, SyntaxNodeIdentifier modifierIdentifier, Dratanor.Library.Geometry.Point offset)
		{
			// The null-coalescing operator means GetDrawBounds is only called when the artifact is
			// not an IBoundedArtifact.
			Dratanor.Library.Geometry.Rectangle drawBounds = (artifact as IBoundedArtifact)?.Bounds ?? artifact.GetDrawBounds();

			var shapeSource = source as IGizmoBounds;
			if (shapeSource != null)
			{
				// Source bounds override whatever the artifact gave.
				drawBounds = shapeSource.Bounds;
			}

			var quad = new BarPlotElementGizmo(_graphicShapeSelectionService, _scaleService, modifierIdentifier, _highlightManager, _highlightBrushSelector);

			quad.Width = drawBounds.Width;
			quad.Height = drawBounds.Height;

			// Positions are relative to the offset: bounds at left 120, top 80 with offset (100,
			// 50) give Canvas Left 20 and Top 30.
			Canvas.SetTop(quad, drawBounds.Top - offset.Y);
			Canvas.SetLeft(quad, drawBounds.Left - offset.X);

			return quad;
		}
	}
}
