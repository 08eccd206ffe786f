/*
 * Caches thumbnail data on disk beside each presentation, keyed by a checksum of the presentation
 * file. ReadThumbnails resolves the local path, computes the checksum and reads the sidecar file,
 * returning it only when its stored checksum matches. Otherwise Update asks the inner reader and
 * overwrites the sidecar. A static semaphore lets one read at a time run across all instances, so
 * checking and rewriting a sidecar never overlap.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Templates.Cache;
using Dratanor.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    /// <summary>
    /// Caching thumbnail is stored to disk in a separate file next to the presentation
    /// </summary>
    public class PresentationThumbnailReaderFileCacheDecorator : IPresentationThumbnailReader
    {
        private const string c_extension = "pptx.thumbnails";
        /// <summary>
        /// Static, so the one-at-a-time rule spans every instance of this decorator, not just one.
        /// </summary>
        private static SemaphoreSlim s_oneThread = new SemaphoreSlim(1, 1);
        private readonly IFileService _fileService;
        private readonly IFileSystem _fileSystem;
        private readonly IPresentationThumbnailReader _inner;
        private readonly XmlSerializationIOFactory _ioFactory;
        private readonly ISerializationService _serializationService;

        public PresentationThumbnailReaderFileCacheDecorator(IPresentationThumbnailReader inner, ISerializationService serializationService, IFileSystem fileSystem, IFileService fileService)
        {
            _inner = inner;
            _serializationService = serializationService;
            _fileService = fileService;
            _fileSystem = fileSystem;
            _ioFactory = new XmlSerializationIOFactory();
        }

        /// <summary>
        /// Returns null when no sidecar exists; a deserialization failure propagates here and is
        /// turned into a miss by the caller.
        /// </summary>
        private PresentationThumbnailData Get(string filePath)
        {
            if (!_fileSystem.FileExists(filePath))
                return null;

            using (Stream stream = _fileSystem.CreateFileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, useAsync: true))
                return _serializationService.Deserialize<PresentationThumbnailData>(_ioFactory, stream);
        }

        private void Set(string filePath, PresentationThumbnailData thumbnails)
        {
            // FileMode.Create truncates an existing sidecar, so a stale cache is replaced as a
            // whole.
            using (Stream stream = _fileSystem.CreateFileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Write, 4096, useAsync: true))
                _serializationService.Serialize(_ioFactory, stream, thumbnails);
        }

        /// <summary>
        /// Writes the fresh result before returning it, so the next call with an unchanged checksum
        /// hits the cache.
        /// </summary>
        private async Task<PresentationThumbnailData> Update(string cachedFilePath, IFilePath filePath)
        {
            PresentationThumbnailData thumbnails = await this._inner.ReadThumbnails(filePath);
            this.Set(cachedFilePath, thumbnails);
            return thumbnails;
        }

        public async Task<PresentationThumbnailData> ReadThumbnails(IFilePath filePath)
        {
            await s_oneThread.WaitAsync();
            try
            {
                string localFilePath = _fileService.GetLocalFilePath(filePath);
                if (localFilePath == null)
                    throw new FileNotFoundException(string.Format("Could not find {0}", filePath));

                string checksum = _fileSystem.GenerateChecksum(localFilePath);
                // ChangeExtension replaces only the last extension, so deck.pptx maps to
                // deck.pptx.thumbnails, and deck.potx maps to deck.pptx.thumbnails as well.
                string cacheFilePath = Path.ChangeExtension(localFilePath, ".pptx.thumbnails");
                PresentationThumbnailData cached;
                try
                {
                    cached = Get(cacheFilePath);
                }
                catch (Exception)
                {
                    // An unreadable cache file is treated like a missing one and gets rewritten.
                    cached = null;
                }
                PresentationThumbnailData result;
                // A cached entry is reused only when its checksum equals the current file's; a
                // null or mismatched entry triggers Update.
                if (cached != null && cached.Checksum == checksum)
                    result = cached;
                else
                    result = await Update(cacheFilePath, filePath);
                return result;
            }
            finally
            {
                s_oneThread.Release();
            }
        }
    }
}
