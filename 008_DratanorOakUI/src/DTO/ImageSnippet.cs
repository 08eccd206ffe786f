using System;
using System.Collections.Immutable;
using System.Windows.Media.Imaging;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.DTO
{
    /// <summary>
    /// An image with the edits (blur, crop, frames, number markers) made on it so far; each
    /// change gives a new snippet, so an edit can be dropped again.
    /// </summary>
    public sealed class ImageSnippet
    {
        public ImageSnippet(BitmapSource image) : this(image, ImmutableList<ImageSnippetEditOperation>.Empty)
        {
        }

        private ImageSnippet(BitmapSource image, ImmutableList<ImageSnippetEditOperation> operations)
        {
            Image = image ?? throw new ArgumentNullException(nameof(image));
            Operations = operations;
        }

        public BitmapSource Image { get; }

        /// <summary>
        /// The edits in the order they were made.
        /// </summary>
        public ImmutableList<ImageSnippetEditOperation> Operations { get; }

        public ImageSnippet AddOperation(ImageSnippetEditOperation operation) => new(Image, Operations.Add(operation));

        public ImageSnippet RemoveAllOperations(Predicate<ImageSnippetEditOperation> match) => new(Image, Operations.RemoveAll(match));

        public ImageSnippet RemoveOperation(ImageSnippetEditOperation operation) => new(Image, Operations.Remove(operation));
    }
}
