/*
 * Holds one or more path strings that identify a workbook and matches them against an open
 * workbook's full name. A OneDrive file stores its URL first and its local path second when one is
 * known. Other files store only a local path.
 */
using System;
using System.IO;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Data.Readers.Excel
{
    public class WorkbookPath : IEquatable<WorkbookPath>
    {
        private readonly string[] _paths;

        /// <summary>
        /// A OneDrive file without a local path still gets a URL-only WorkbookPath. A non-OneDrive
        /// file without a local path raises FileNotFoundException.
        /// </summary>
        public static WorkbookPath FromFilePath(IFilePath filePath, IFileService fileService)
        {
            if (filePath is OneDriveFilePath path)
            {
                string url = path.GetFileUrl();
                string localPath = fileService.GetLocalFilePath(filePath);

                return localPath != null ? new WorkbookPath(url, localPath) : new WorkbookPath(url);
            }
            else
            {
                string localPath = fileService.GetLocalFilePath(filePath);

                if (localPath != null)
                    return new WorkbookPath(localPath);
            }

            throw new FileNotFoundException();
        }

        /// <summary>
        /// The array is kept as passed and must contain at least one path.
        /// </summary>
        public WorkbookPath(params string[] paths)
        {
            if (paths == null)
                throw new ArgumentNullException(nameof(paths));
            if (paths.Length == 0)
                throw new ArgumentException("Must be non empty", nameof(paths));

            _paths = paths;
        }

        /// <summary>
        /// LocalPath exists only when a second path is stored. For a local-only workbook it is
        /// null, and PrimaryPath holds the local path.
        /// </summary>
        public string LocalPath => _paths.Length > 1 ? _paths[1] : null;
        public string PrimaryPath => _paths[0];

        public bool Equals(WorkbookPath other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is null)
                return false;

            // Equality is order-sensitive and case-sensitive, unlike Matches.
            return other._paths.SequenceEqual(_paths);
        }

        public override bool Equals(object obj) => obj is WorkbookPath wbp && Equals(wbp);

        public override int GetHashCode()
        {
            var hashCode = new HashCode();
            hashCode.AddRange(_paths);

            return hashCode.ToHashCode();
        }

        /// <summary>
        /// Succeeds when any stored path equals the given path, ignoring case under the invariant
        /// culture.
        /// </summary>
        public bool Matches(string path) =>
            _paths.Any(x => x.Equals(path, StringComparison.InvariantCultureIgnoreCase));
    }
}
