using System.Threading.Tasks;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    /// <summary>
    /// Reads MetaData from a serialized PowerPoint presentation.
    /// </summary>
    public interface IPresentationMetaDataReader
    {
        /// <summary>
        /// Asynchronous. Works from a file path rather than from an open presentation, so await the
        /// task before using the metadata.
        /// </summary>
        Task<PresentationMetaData> ReadMetaData(IFilePath filePath);
    }
}
