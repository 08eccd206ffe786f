/*
 * Reads a presentation's slide titles and file checksum into one metadata record. ReadMetaData
 * maps the file path to a local path and fails with FileNotFoundException when there is none. It
 * then runs the parsing on a thread-pool task so the caller's thread is not blocked.
 */
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public class PresentationMetaDataReader : IPresentationMetaDataReader
    {
        private readonly IFileService _fileService;
        private readonly IFileSystem _fileSystem;
        private readonly IPresentationReader _presentationReader;

        public PresentationMetaDataReader(IFileSystem fileSystem, IFileService fileService, IPresentationReader presentationReader)
        {
            _fileSystem = fileSystem;
            _fileService = fileService;
            _presentationReader = presentationReader;
        }

        private PresentationMetaData ReadMetaDataFromPresentation(string localFilePath)
        {
            var checksum = _fileSystem.GenerateChecksum(localFilePath);

            // Each pair from GetSlideTitles becomes one SlideMetaData, in the order the reader
            // returns them.
            var slideMetaData = _presentationReader.GetSlideTitles(localFilePath).Select(x => new SlideMetaData(x.Item1, x.Item2)).ToImmutableArray();
            // The checksum stored here is what the file cache decorator compares against the
            // current file to decide whether its cached copy is still valid.
            var data = new PresentationMetaData(checksum, 1, null, slideMetaData);

            return data;
        }

        public Task<PresentationMetaData> ReadMetaData(IFilePath filePath)
        {
            var localFilePath = _fileService.GetLocalFilePath(filePath);
            if (localFilePath == null)
                throw new FileNotFoundException($"Could not find {filePath}");

            return Task.Run(()=>ReadMetaDataFromPresentation(localFilePath));
        }
    }
}
