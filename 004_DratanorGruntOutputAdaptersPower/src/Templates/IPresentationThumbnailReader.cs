using System.Threading.Tasks;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Templates.Cache;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    /// <summary>
    /// Reads thumbnails from a serialized powerpoint presentation.
    /// </summary>
    public interface IPresentationThumbnailReader
    {
        /// <summary>
        /// Asynchronous. Returns thumbnails in the data type used by the template cache, reading
        /// from a file path rather than an open presentation.
        /// </summary>
        Task<PresentationThumbnailData> ReadThumbnails(IFilePath filePath);
    }
}
