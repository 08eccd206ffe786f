/*
 * Picks between an SVG and an EMF PowerPoint graphics backend on every call. It follows the
 * pipeline configuration's Renderer setting, but falls back to EMF when the running PowerPoint is
 * too old for SVG. The constructor builds both backends once, each from the same file system and
 * its own element renderer. A reactive subscription reads the application version at construction
 * and again each time the application raises Started, which keeps a single support flag current.
 * Dispose ends that subscription.
 */
using Dratanor.Elements.Results;
using Dratanor.Events;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.Rendering;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public sealed class ConfigurablePowerPointGraphics : IPowerPointGraphics, IDisposable
    {
        private readonly PowerPointEmfGraphics _emfGraphics;
        private readonly IRenderPipelineConfiguration _renderPipelineConfiguration;
        private readonly IDisposable _subscription;
        private readonly PowerPointSvgGraphics _svgGraphics;
        /// <summary>
        /// Only OnPowerPointVersion writes this flag; it gets its first value straight away from
        /// the StartWith reading in the constructor.
        /// </summary>
        private bool _svgIsSupportedByPowerPoint;

        public ConfigurablePowerPointGraphics(IRenderPipelineConfiguration renderPipelineConfiguration,
                                              IGdiElementsRenderer gdiElementsRenderer,
                                              ISvgElementsRenderer svgElementsRenderer,
                                              IFileSystem fileSystem,
                                              IApplication application)
        {
            _renderPipelineConfiguration = renderPipelineConfiguration;
            _svgGraphics = new PowerPointSvgGraphics(fileSystem, svgElementsRenderer);
            _emfGraphics = new PowerPointEmfGraphics(gdiElementsRenderer, fileSystem);
            _subscription = EventObservable.From<IApplication, EventArgs>(application.Started)
                                           .Select(_ => Unit.Default)
                                           .StartWith(Unit.Default)
                                           .Select(_ => application.Version)
                                           .Subscribe(OnPowerPointVersion);
        }

        IPowerPointGraphics ActiveGraphics()
        {
            switch (_renderPipelineConfiguration.Renderer)
            {
            case PowerPointGraphicsRendering.EMF:
                return _emfGraphics;
            case PowerPointGraphicsRendering.SVG:
                // An SVG request still produces EMF output when the version check has ruled SVG
                // out.
                if (!_svgIsSupportedByPowerPoint) return _emfGraphics;
                return _svgGraphics;
            default:
                throw new InvalidOperationException("Unsupported graphics renderer requested");
            }
        }

        void OnPowerPointVersion(PowerPointVersion? version)
        {
            // A null version counts as supporting SVG; otherwise the version must be at least
            // Version1804.
            _svgIsSupportedByPowerPoint = !version.HasValue || version >= PowerPointVersion.Version1804;
        }

        public void Dispose() => _subscription.Dispose();

        /// <summary>
        /// The backend is resolved on each call, so a configuration change affects the next hash or
        /// render without rebuilding this object.
        /// </summary>
        public string GetArtifactHashCode(RenderResult renderResult) => ActiveGraphics().GetArtifactHashCode(renderResult);

        public Task<PowerPointGraphicsResult> Render(RenderResult renderResult, string hash, string nonce)
            => ActiveGraphics().Render(renderResult, hash, nonce);
    }
}
