/*
 * Renders the slides of a presentation to PNG thumbnails and bundles them with the file's
 * checksum. ReadThumbnails resolves the local path and computes the checksum up front. It then
 * hands the work to the presentation worker, which calls GenerateThumbnailsForPresentation with
 * the opened presentation. Each slide is exported to a uniquely named temp file, read back into an
 * immutable byte array, and the file is deleted.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Templates.Cache;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public class PresentationThumbnailReader : IPresentationThumbnailReader
    {
        private const int c_version = 1;

        private readonly IFileService _fileService;
        private readonly IFileSystem _fileSystem;
        private readonly IPresentationWorker _presentationWorker;

        public PresentationThumbnailReader(
            IPresentationWorker presentationWorker,
            IFileSystem fileSystem,
            IFileService fileService)
        {
            _presentationWorker = presentationWorker;
            _fileSystem = fileSystem;
            _fileService = fileService;
        }

        private SlideThumbnailData GenerateThumbnailForSlide(ISlide slide)
        {
            // A new GUID per file keeps repeated or concurrent exports from colliding in the
            // shared temp folder.
            var tempFile = Path.Combine(_fileSystem.GetTempPath(), $"slide-{Guid.NewGuid()}.png");
            slide.Export(tempFile, "PNG");
            var bits = _fileSystem.ReadAllBytes(tempFile);
            // Deletion failures are swallowed because the bytes are already in memory; a leftover
            // temp file does not change the result.
            try
            {
                _fileSystem.DeleteFile(tempFile);
            }
            catch
            {
            }
            return new SlideThumbnailData(slide.Index, ImmutableByteArray.Create(bits));
        }

        private PresentationThumbnailData GenerateThumbnailsForPresentation(IPresentation presentation, string checksum)
        {
            // Slides dropped by ExceptNulls get no entry, so array positions need not match slide
            // numbers; each entry keeps its slide's own Index.
            var slides = presentation.Slides.ExceptNulls().Select(GenerateThumbnailForSlide).ToImmutableArray();
            return new PresentationThumbnailData(checksum, c_version, slides);
        }

        public Task<PresentationThumbnailData> ReadThumbnails(IFilePath filePath)
        {
            var localFilePath = _fileService.GetLocalFilePath(filePath);
            if (localFilePath == null)
                throw new FileNotFoundException($"Could not find {filePath}");
            var checksum = _fileSystem.GenerateChecksum(localFilePath);
            return _presentationWorker.InvokeAsync(filePath, (presentation) => GenerateThumbnailsForPresentation(presentation, checksum));
        }
    }
}
