/*
 * Converts a vector image from the web API model into the elements layer's MultiPathGeometry. Each
 * unit's brush and path become one geometry item, and the image size is validated and kept as the
 * geometry size.
 */
using System.Collections.Immutable;
using System.IO;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.WebApi.Models.RemoteResources.V1;

namespace Dratanor.Oak.Core.Services;

public static class RemoteResourceConverter
{
    public static MultiPathGeometry Convert(VectorImage vectorImage)
    {
        var children = vectorImage.Units
            .Select(x => MultiPathGeometryItem.Create(Convert(x.Brush), x.Path))
            .ToImmutableArray();

        // The children are built before this size check, so an unsupported brush throws before a
        // bad size is reported. A width or height that is zero, negative or close to zero is
        // rejected.
        if (vectorImage.Width.IsLessThanOrCloseTo(0) || vectorImage.Height.IsLessThanOrCloseTo(0))
        {
            throw new InvalidOperationException("Width and Height must be positive");
        }

        return new MultiPathGeometry(children, new Size(vectorImage.Width, vectorImage.Height));
    }

    /// <summary>
    /// Copies the alpha, red, green and blue channels one to one into the color type.
    /// </summary>
    private static global::Grunt.Chromatics.Color Convert(Dratanor.WebApi.Models.RemoteResources.V1.Color color)
    {
        return global::Grunt.Chromatics.Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    /// <summary>
    /// Only solid-color brushes are mapped. Any other remote brush type throws
    /// NotSupportedException.
    /// </summary>
    private static Dratanor.Elements.Primitives.IBrush Convert(Dratanor.WebApi.Models.RemoteResources.V1.IBrush remoteBrush)
    {
        return remoteBrush switch
        {
            Dratanor.WebApi.Models.RemoteResources.V1.SolidColorBrush remoteSolidColorBrush => new
                Dratanor.Elements.Primitives.SolidColorBrush(Convert(remoteSolidColorBrush.Color)),
            _ => throw new NotSupportedException($"Brush {remoteBrush} is not supported")
        };
    }
}
