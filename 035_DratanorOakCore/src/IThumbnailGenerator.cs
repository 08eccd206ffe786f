using System.Windows.Media.Imaging;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// Draws the preview image that the template and resource galleries show.
    /// </summary>
    public interface IThumbnailGenerator
    {
        /// <summary>
        /// Renders the page object of a stored template; the template loader writes the result
        /// beside the template file as PNG.
        /// </summary>
        BitmapSource GenerateThumbnail(PageObjectResourceData resource);
    }
}
