/*
 * One shared provider of image options, built once in the static constructor. The chain is:
 * SimpleImageResourceProvider's resources, then an ImageLibrary, then one ImageOption per image,
 * pushed into the base with Update. Create returns that shared instance, and DefaultKey is the ID
 * of its first option.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ImageLibrary;
using Dratanor.Dynamic;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.OptionProviders
{
    public sealed class ImageOptionProvider : OptionProviderBase<ImageOption>
    {
        private static readonly ImageOptionProvider s_instance;

        private readonly ImageLibrary _imageLibrary;
        private readonly ImageOption[] _options;

        /// <summary>
        /// The static constructor runs once, on first use of the type, and reads and hashes files.
        /// An exception here surfaces as TypeInitializationException, and the type then stays
        /// unusable for the process.
        /// </summary>
        static ImageOptionProvider()
        {
            s_instance = CreateIconOptionProvider(new SimpleImageResourceProvider());
        }

        private ImageOptionProvider(ImageLibrary imageLibrary)
        {
            _imageLibrary = imageLibrary ?? throw new ArgumentNullException(nameof(imageLibrary));
            // CreateOptions reads _imageLibrary, so it must run after that field is assigned.
            var options = CreateOptions();

            Update(options.ToImmutableArray());
        }

        /// <summary>
        /// FirstOrDefault plus ?. gives null when there are no images, for example when the icon
        /// folder is missing.
        /// </summary>
        public static Key DefaultKey => s_instance.FirstOrDefault()?.ID;

        private static ImageOptionProvider CreateIconOptionProvider(IImageResourceProvider imageProvider)
        {
            return new ImageOptionProvider(
                new ImageLibrary(
                    imageProvider.GetResources()
                ));
        }

        private ImageOption[] CreateOptions()
        {
            return _imageLibrary.Images
                .Select(x => new ImageOption(x))
                .ToArray();
        }

        public static ImageOptionProvider Create()
        {
            return s_instance;
        }
    }
}
