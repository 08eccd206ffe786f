/*
 * The current graphics renderer, EMF or SVG, with a disposable override that selects another
 * renderer.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IRenderPipelineConfiguration
    {
        PowerPointGraphicsRendering Renderer { get; }
        IDisposable Override(PowerPointGraphicsRendering renderer);
    }

    public enum PowerPointGraphicsRendering
    {
        EMF,
        SVG
    }
}
