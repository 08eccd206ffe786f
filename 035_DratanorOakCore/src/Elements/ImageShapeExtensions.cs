using Dratanor.Oak.Core.Resources.ResourceItems;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     Defines extension methods used to create various properties for the image elements.
/// </summary>
public static class ImageShapeExtensions
{
    /// <summary>
    /// Swaps the image on a copy of the node; the path is kept.
    /// </summary>
    [PublicAPI]
    public static T WithImage<T>(this T self, ImageResource imageResource) where T : ImageShapeElement =>
        self.WithNode<T>(self.ImageShapeNode with { ImageResource = imageResource, });
}
