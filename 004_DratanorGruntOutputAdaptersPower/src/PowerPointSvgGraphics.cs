/*
 * Writes a RenderResult's artifacts to an SVG file in the file system's temp directory and reports
 * that path together with the drawn bounds. Render runs the work on the thread pool and names the
 * file from the caller's hash and nonce. RenderToPath then streams the recursively ordered
 * artifacts through the SVG renderer and converts the returned bounds to a float rectangle.
 */
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Dratanor.Elements.Results;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint;

public sealed class PowerPointSvgGraphics : IPowerPointGraphics
{
  private readonly IFileSystem _fileSystem;
  private readonly ISvgElementsRenderer _renderer;

  public PowerPointSvgGraphics(IFileSystem fileSystem, ISvgElementsRenderer renderer)
  {
    _fileSystem = fileSystem;
    _renderer = renderer;
  }

  private async Task<RectangleF> RenderToPath(RenderResult renderResult, string svgPath)
  {
    using var stream = _fileSystem.OpenWrite(svgPath);
    var svgBounds = await _renderer.Render(stream, renderResult.RenderBounds, renderResult.GetOrderedArtifactsRecursive()).ConfigureAwait(false);
    return new RectangleF((float)svgBounds.X, (float)svgBounds.Y, (float)svgBounds.Width, (float)svgBounds.Height);
  }

  /// <summary>
  /// The "-svg" suffix keeps this hash distinct from the plain artifact hash.
  /// </summary>
  public string GetArtifactHashCode(RenderResult renderResult)
    => $"{renderResult.GetArtifactHashCode()}-svg";

  public Task<PowerPointGraphicsResult> Render(RenderResult renderResult, string hash, string nonce)
  {
    return Task.Run(async () =>
    {
      // Example: hash "ab" and nonce "1" give "grunt-render-ab-1.svg" under the temp path.
      var filePath = Path.Combine(_fileSystem.GetTempPath(), $"grunt-render-{hash}-{nonce}.svg");
      var renderBounds = await RenderToPath(renderResult, filePath).ConfigureAwait(false);
      return new PowerPointGraphicsResult(hash, filePath, renderBounds);
    });
  }
}
