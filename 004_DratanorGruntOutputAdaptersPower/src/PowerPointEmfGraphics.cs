using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Dratanor.Elements.Results;
using Dratanor.Library.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint;

/// <summary>
/// Draws a render result through GDI+ into an EMF file, for PowerPoint versions that cannot show SVG.
/// </summary>
public sealed class PowerPointEmfGraphics : IPowerPointGraphics
{
  private readonly IFileSystem _fileSystem;
  private readonly IGdiElementsRenderer _renderer;

  public PowerPointEmfGraphics(IGdiElementsRenderer renderer, IFileSystem fileSystem)
  {
    _renderer = renderer;
    _fileSystem = fileSystem;
  }

  public string GetArtifactHashCode(RenderResult renderResult)
    => $"{renderResult.GetArtifactHashCode()}-emf";

  public Task<PowerPointGraphicsResult> Render(RenderResult renderResult, string hash, string nonce)
  {
    return Task.Run(() =>
    {
      var bounds = renderResult.RenderBounds;
      var frame = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
      var filePath = Path.Combine(_fileSystem.GetTempPath(), $"grunt-render-{hash}-{nonce}.emf");
      // The metafile takes its resolution from a screen-compatible reference context; the frame is
      // the render bounds in points, so the artifacts are drawn at their own coordinates.
      using (var reference = new Bitmap(1, 1))
      using (var referenceGraphics = Graphics.FromImage(reference))
      using (var stream = _fileSystem.OpenWrite(filePath))
      {
        var hdc = referenceGraphics.GetHdc();
        try
        {
          using var metafile = new Metafile(stream, hdc, frame, MetafileFrameUnit.Point, EmfType.EmfPlusDual);
          using var graphics = Graphics.FromImage(metafile);
          graphics.PageUnit = GraphicsUnit.Point;
          _renderer.Render(graphics, renderResult.GetOrderedArtifactsRecursive());
        }
        finally
        {
          referenceGraphics.ReleaseHdc(hdc);
        }
      }

      return new PowerPointGraphicsResult(hash, filePath, frame);
    });
  }
}
