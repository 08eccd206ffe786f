using Dratanor.WebApi.Models.RemoteResources.V1;

namespace Grunt.ResourceTransformer;

/// <summary>
/// Turns the markup of an SVG file into a vector image of filled paths, as remote resources carry them.
/// </summary>
public interface ISvgTransformer
{
    VectorImage Transform(string svgContent, SvgTransformerOptions options);
}
