/*
 * Downloads a file to a local path and checks it against the expected checksum. A file already at
 * that path is reused when its checksum matches. A mismatching file is deleted before downloading
 * again, and a missing one first gets its parent directory created. File access and hashing go
 * through IFileSystem, the transfer through IWebClient.
 */
using Dratanor.Library.IO;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Dratanor.Library.Net
{
    public class DownloadFileClient : IDownloadFileClient
    {
        private readonly IFileSystem _fileSystem;
        private readonly IWebClient _webClient;

        public DownloadFileClient(IWebClient webClient, IFileSystem fileSystem)
        {
            _webClient = webClient ?? throw new ArgumentNullException(nameof(webClient));

            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        private bool HasCorrectChecksum(string filepath, string checksum)
        {
            string actualChecksum = _fileSystem.GenerateChecksum(filepath);

            // The case-insensitive comparison lets an expected checksum match in either hex letter
            // case, e.g. "AB12" equals "ab12".
            return checksum.Equals(actualChecksum, StringComparison.InvariantCultureIgnoreCase);
        }

        public async Task<string> DownloadFile(WebFile webFile, string filepath, IProgress<int> progress)
        {
            filepath = Path.GetFullPath(filepath);

            if (_fileSystem.FileExists(filepath))
            {
                if (HasCorrectChecksum(filepath, webFile.Checksum))
                {
                    return filepath;
                }

                //Delete incomplete or overwritten files
                _fileSystem.DeleteFile(filepath);
            }
            else
            {
                string directory = Path.GetDirectoryName(filepath);

                // Path.GetDirectoryName returns null for a root path, which has no parent
                // directory to create.
                if (directory == null)
                {
                    throw new InvalidOperationException("No directory found for path: " + filepath);
                }

                _fileSystem.CreateDirectory(directory);
            }

            var url = new Uri(webFile.Url);

            await _webClient.DownloadFileTaskAsync(url, filepath, progress).ConfigureAwait(false);

            // A mismatch throws but leaves the downloaded file in place. The next call finds that
            // file, fails the check and deletes it.
            if (!HasCorrectChecksum(filepath, webFile.Checksum))
            {
                throw new InvalidOperationException("The file checksum did not match");
            }

            return filepath;
        }
    }
}
