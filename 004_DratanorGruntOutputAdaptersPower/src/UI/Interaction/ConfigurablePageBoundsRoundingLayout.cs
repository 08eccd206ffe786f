/*
 * Chooses how page bounds are snapped to device pixels by reading the render pipeline
 * configuration's renderer on every call. EMF and SVG each get their own layout, both built once
 * in the constructor. A renderer change therefore takes effect on the next CalculateTransform, and
 * any renderer other than those two falls back to the EMF layout.
 */
using System.Windows;
using X = System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{

    public sealed class  ConfigurablePageBoundsRoundingLayout : Oak.UI.IPageBoundsRoundingLayout
    {
        private readonly Oak.UI.IPageBoundsRoundingLayout _emf;
        private readonly Oak.UI.IPageBoundsRoundingLayout _svg;
        private readonly IRenderPipelineConfiguration _renderPipelineConfiguration;

        public ConfigurablePageBoundsRoundingLayout(IRenderPipelineConfiguration renderPipelineConfiguration)
        {
            _renderPipelineConfiguration = renderPipelineConfiguration;
            _emf = new PageBoundsRoundingLayout();
            _svg = new PageBoundsRoundingLayoutSvg();
        }

        /// <summary>
        /// The switch is evaluated per call rather than cached, so the active layout always matches
        /// the configuration at call time.
        /// </summary>
        private Oak.UI.IPageBoundsRoundingLayout GetActive()
        {
            return _renderPipelineConfiguration.Renderer switch
            {
                PowerPointGraphicsRendering.EMF => _emf,
                PowerPointGraphicsRendering.SVG => _svg,
                _ => _emf
            };
        }

        public X.Matrix CalculateTransform(double scale, Rect bounds) => GetActive().CalculateTransform(scale, bounds);
    }
}
