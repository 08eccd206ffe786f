/*
 * Renders artifacts as SVG in three ways: into a stream, returning a rectangle; to a file path
 * through a file system abstraction; or clipped to bounds as a string, optionally with render
 * options.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Library.IO;

namespace Dratanor.Oak.Core.Rendering;

public interface ISvgElementsRenderer
{
    Task<Rectangle> Render(Stream stream, Rectangle initialBounds, IEnumerable<IRenderArtifact> artifacts);
    Task<string> RenderToPath(IRenderArtifact artifact, string filePath, IFileSystem fileSystem);
    string RenderClippedToString(Rectangle bounds, IEnumerable<IRenderArtifact> artifacts);
    string RenderClippedToString(Rectangle bounds, IEnumerable<IRenderArtifact> artifacts, RenderOptions renderOptions);
}
