/*
 * Supplies image resources from the Content/Icons folder under the application base directory,
 * named "Built-in", scanned once on the first GetResources call and then cached.
 */
using System;
using System.Collections.Immutable;
using System.IO;

namespace Dratanor.Oak.Core.Resources
{
    public class GruntImageResourceProvider : IImageResourceProvider
    {
        private readonly ResourceDirectory _directory;
        private readonly Lazy<ImmutableArray<IImageResource>> _images;

        public GruntImageResourceProvider()
        {
            var directory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Icons"));
            _directory = new ResourceDirectory("Built-in", directory);

            // Lazy keeps the first scan's result, so files added to the folder afterwards are
            // never seen.
            _images = new Lazy<ImmutableArray<IImageResource>>(GetImages);
        }

        private ImmutableArray<IImageResource> GetImages()
        {
            // ToImmutableArray forces ResourceDirectory's lazy iterator, so the folder is listed
            // exactly once.
            return _directory.GetResources().ToImmutableArray();
        }

        public ImmutableArray<IImageResource> GetResources()
        {
            return _images.Value;
        }
    }
}
