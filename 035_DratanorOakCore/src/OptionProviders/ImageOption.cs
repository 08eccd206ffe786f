/*
 * Option whose key comes from an image's content hash, so images with identical bytes get
 * identical keys; the name is copied from the image.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Resources;
using Dratanor.Dynamic.Settings;
using System;

namespace Dratanor.Oak.Core.OptionProviders
{
    public class ImageOption : Option
    {
        private readonly IImageResource _image;

        /// <summary>
        /// The base constructor runs before the body, so GetKey must null-check on its own.
        /// Otherwise reading ContentHash would fail with NullReferenceException before the body's
        /// check.
        /// </summary>
        public ImageOption(IImageResource image) : base(GetKey(image)) 
        {
            _image = image ?? throw new ArgumentNullException(nameof(image));
            Name = image.Name;
        }

        public override string Name { get; }
        public IImageResource Image => _image;

        private static Key GetKey(IImageResource image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            // For a FileImageResource, reading ContentHash reads the whole file and hashes it on
            // first use.
            return Key.FromBytes(image.ContentHash);
        }
    }
}
