using System;
using System.IO;

namespace Dratanor.Library.Serializable.Storage;

/// <summary>
/// A OneDrive library synced to a local folder: files under the web address UrlNamespace are found
/// under MountPoint, and the other way round. UrlNamespace ends with '/'.
/// </summary>
public sealed class FileServiceOneDriveDirectory : IFileServiceCloudDirectory
{
    public FileServiceOneDriveDirectory(string name, string urlNamespace, string mountPoint)
    {
        Name = name;
        UrlNamespace = urlNamespace ?? throw new ArgumentNullException(nameof(urlNamespace));
        MountPoint = mountPoint ?? throw new ArgumentNullException(nameof(mountPoint));
    }

    public string Name { get; }

    public string UrlNamespace { get; }

    public string MountPoint { get; }

    /// <summary>
    /// A web address in the library stays as it is; a local path under the mount point becomes the
    /// web address of the same file. Any other path is not this library's, and gives null.
    /// </summary>
    public IFilePath HandlePath(string path)
    {
        if (path == null)
            return null;

        if (path.StartsWith(UrlNamespace, StringComparison.OrdinalIgnoreCase))
            return new OneDriveFilePath(path);

        var mountPoint = MountPoint.TrimEnd('\\', '/');
        if (path.Length > mountPoint.Length
            && path.StartsWith(mountPoint, StringComparison.OrdinalIgnoreCase)
            && path[mountPoint.Length] is '\\' or '/')
        {
            var relative = path.Substring(mountPoint.Length + 1).Replace('\\', '/');
            return new OneDriveFilePath(UrlNamespace + relative);
        }

        return null;
    }

    public bool IsHost(OneDriveFilePath filePath)
        => filePath.GetFileUrl().StartsWith(UrlNamespace, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The part of the address after UrlNamespace, with '/' separators.
    /// </summary>
    public string GetRelativePath(OneDriveFilePath filePath)
    {
        if (!IsHost(filePath))
            throw new ArgumentException("The file is not in this library.", nameof(filePath));

        return filePath.GetFileUrl().Substring(UrlNamespace.Length);
    }
}
