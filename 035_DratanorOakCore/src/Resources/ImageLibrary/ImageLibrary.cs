/*
 * Wraps an immutable array of image resources, which ImageOptionProvider turns into one option
 * each.
 */
using Dratanor.Oak.Core.OptionProviders;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Resources.ImageLibrary
{
    public sealed class ImageLibrary
    {
        public ImageLibrary(ImmutableArray<IImageResource> images)
        {
            Images = images;
        }

        public ImmutableArray<IImageResource> Images { get; }
    }
}
