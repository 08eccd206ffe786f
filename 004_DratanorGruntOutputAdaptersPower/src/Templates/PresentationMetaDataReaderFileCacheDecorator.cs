/*
 * Caches presentation metadata in a JSON sidecar file next to the presentation. It calls an inner
 * reader only when that file is missing, unreadable or stale. ReadMetaData computes the
 * presentation's current checksum, loads the sidecar through Get, and returns it if the checksums
 * match. Otherwise Update asks the inner reader and Set overwrites the sidecar. A static semaphore
 * lets one call at a time run across all instances, so concurrent reads do not race on the same
 * sidecar.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Newtonsoft.Json;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public class PresentationMetaDataReaderFileCacheDecorator : IPresentationMetaDataReader
    {
        /// <summary>
        /// Path.ChangeExtension replaces the last extension, so deck.pptx gets a cache file named
        /// deck.pptx.meta beside it.
        /// </summary>
        private const string c_extension = "pptx.meta";
        private readonly IFileService _fileService;
        private readonly IFileSystem _fileSystem;
        private readonly IPresentationMetaDataReader _inner;
        private static readonly SemaphoreSlim s_oneThread = new SemaphoreSlim(1, 1);

        public PresentationMetaDataReaderFileCacheDecorator(IPresentationMetaDataReader inner, IFileSystem fileSystem, IFileService fileService)
        {
            _inner = inner;
            _fileService = fileService;
            _fileSystem = fileSystem;
        }

        private PresentationMetaData Get(string cachedFilePath)
        {
            // A missing sidecar yields null, which ReadMetaData treats as a cache miss.
            if (!_fileSystem.FileExists(cachedFilePath))
                return null;
            var meta = _fileSystem.ReadAllText(cachedFilePath, Encoding.UTF8);
            return JsonConvert.DeserializeObject<PresentationMetaData>(meta);
        }

        private void Set(string cachedFilePath, PresentationMetaData cachedObject)
        {
            // FileMode.Create truncates an existing sidecar, so an older, longer JSON text leaves
            // no trailing bytes behind.
            using (Stream stream = _fileSystem.CreateFileStream(cachedFilePath, FileMode.Create, FileAccess.Write, FileShare.Write, 4096, true))
            {
                using (StreamWriter streamWriter = new StreamWriter(stream))
                {
                    var serializer = new JsonSerializer();
                    serializer.Serialize(streamWriter, cachedObject);
                }
            }
        }

        private async Task<PresentationMetaData> Update(string cachedFilePath, IFilePath filePath)
        {
            var newData = await _inner.ReadMetaData(filePath);
            Set(cachedFilePath, newData);
            return newData;
        }

        public async Task<PresentationMetaData> ReadMetaData(IFilePath filePath)
        {
            await s_oneThread.WaitAsync();
            try
            {
                var localFilePath = _fileService.GetLocalFilePath(filePath);
                if (localFilePath == null)
                    throw new FileNotFoundException($"Could not find {filePath}");

                var checksum = _fileSystem.GenerateChecksum(localFilePath);
                var cachedFilePath = System.IO.Path.ChangeExtension(localFilePath, c_extension);
                PresentationMetaData metadata;
                try
                {
                    metadata = Get(cachedFilePath);
                }
                catch (Exception)
                {
                    // An unreadable cache file is treated like a missing one and gets rewritten.
                    metadata = null;
                }
                
                // A checksum mismatch means the presentation changed after the sidecar was
                // written, so the metadata is read again and the sidecar replaced.
                if (metadata != null && metadata.Checksum == checksum)
                    return metadata;

                return await Update(cachedFilePath, filePath);
            }
            finally
            {
                s_oneThread.Release();
            }
        }
    }
}
