/*
 * Turns raw path strings into file path objects and those objects into display text, icons and
 * local filesystem paths, using cloud directories found during preload. Preload runs the finder
 * and replaces _cloudDirectories. Until it succeeds the list is empty, so every string becomes an
 * AbsoluteFilePath and OneDrive paths resolve to no local path. The display and local-path methods
 * look up the OneDrive directory that hosts a path, then join its relative path to the directory's
 * Name or MountPoint. Folder suggestions build on GetLocalFilePath and fall back to the user's
 * Documents folder.
 */
using Dratanor.Library.Meta;
using Dratanor.Logging;
using Dratanor.Foundation;
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Library.Serializable.Storage;

public sealed class FileService : IFileService, IPreloadable
{
    /// <summary>
    /// Supplies the cloud directory list; only Preload calls it.
    /// </summary>
    private readonly IFileServiceCloudDirectoryFinder _cloudDirectoryFinder;

    public FileService(IFileServiceCloudDirectoryFinder cloudDirectoryFinder)
    {
        _cloudDirectoryFinder = cloudDirectoryFinder ?? throw new ArgumentNullException(nameof(cloudDirectoryFinder));
    }

    /// <summary>
    /// Starts empty and is swapped as a whole by Preload, so readers see either the old array or
    /// the new one, never a half-filled one.
    /// </summary>
    private ImmutableArray<IFileServiceCloudDirectory> _cloudDirectories = [];
    public ImmutableArray<IFileServiceCloudDirectory> CloudDirectories => _cloudDirectories;

    #region IFileService implementation

    public string ChangeExtension(string path, string extension)
    {
        try
        {
            return Path.ChangeExtension(path, extension);
        }
        catch (ArgumentException)
        {
            throw new InvalidCharactersException();
        }
    }

    public bool CompareExtensions(string extensionA, string extensionB)
    {
        // Culture-invariant and case-insensitive, so ".TXT" and ".txt" compare equal.
        return string.Compare(extensionA, extensionB, StringComparison.InvariantCultureIgnoreCase) == 0;
    }

    public AbstractIcons GetDisplayIcon(IFilePath filePath)
    {
        switch (filePath)
        {
            // A OneDrive path gets the OneDrive icon whether or not a hosting directory is found.
            case OneDriveFilePath oneDriveFilePath:
                var any = _cloudDirectories.OfType<FileServiceOneDriveDirectory>().Any(x => x.IsHost(oneDriveFilePath));
                return AbstractIcons.FileOneDrive;

            case AbsoluteFilePath:
                return AbstractIcons.FileGeneric;

            default:
                throw new NotSupportedException($"Failed to resolve {filePath.GetType()} to display icon");
        }
    }

    public string GetDisplayPath(IFilePath filePath)
    {
        switch (filePath)
        {
            case OneDriveFilePath oneDriveFilePath:
                var driveStore = _cloudDirectories.OfType<FileServiceOneDriveDirectory>().FirstOrDefault(x => x.IsHost(oneDriveFilePath));
                if (driveStore != null)
                {
                    // Leading and trailing slashes are trimmed, e.g. Name "Work" and relative
                    // "/Docs/a.txt" give "Work > Docs/a.txt".
                    var relativePath = driveStore.GetRelativePath(oneDriveFilePath).Trim('/', '\\');
                    return driveStore.Name+" > "+relativePath;
                }
                // With no hosting directory, as before preload, the path's URL is shown instead.
                return oneDriveFilePath.GetFileUrl();

            case AbsoluteFilePath absoluteFilePath:
                return absoluteFilePath.Path;

            default:
                throw new NotSupportedException($"Failed to resolve {filePath.GetType()} to display path");
        }
    }

    public string GetExtension(string path)
    {
        try
        {
            return Path.GetExtension(path);
        }
        catch (ArgumentException)
        {
            throw new InvalidCharactersException();
        }
    }

    public IFilePath GetFilePath(string path)
    {
        // The first directory whose HandlePath returns non-null claims the path, so list order
        // decides ties; unclaimed strings become absolute paths.
        foreach (var directory in _cloudDirectories)
        {
            var filePath = directory.HandlePath(path);
            if (filePath != null)
                return filePath;
        }
        return new AbsoluteFilePath(path);
    }

    public string? GetLocalFilePath(IFilePath filePath)
    {
        switch (filePath)
        {
            case OneDriveFilePath driveFilePath:
                var driveStore = _cloudDirectories.OfType<FileServiceOneDriveDirectory>().FirstOrDefault(x => x.IsHost(driveFilePath));
                if (driveStore != null)
                {
                    try
                    {
                        var relativePath = driveStore.GetRelativePath(driveFilePath);
                        // GetFullPath normalizes the joined mount point and relative path; any
                        // failure is logged and null is returned, the same as an unhosted path.
                        return Path.Combine(driveStore.MountPoint, relativePath).Pipe(Path.GetFullPath);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e);
                        return null;
                    }
                }
                return null;

            case AbsoluteFilePath absoluteFilePath:
                return absoluteFilePath.Path;

            default:
                throw new NotSupportedException($"Failed to resolve {filePath.GetType()} to local path");
        }
    }

    public async Task Preload(CancellationToken cancellationToken)
    {
        try
        {
            // Task.Run moves the finder off the caller's thread; if it throws, the previous array
            // is kept.
            _cloudDirectories = await Task.Run(() => _cloudDirectoryFinder.FindDirectories());
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }
    }

    /// <summary>
    /// Grants access unconditionally; the returned handle releases nothing when disposed.
    /// </summary>
    public async Task<IDisposable> RequestAccess(IFilePath filePath)
    {
        return new FullAccess();
    }

    public string SuggestLocalFolderName(IFilePath filePath)
    {
        var filename = GetLocalFilePath(filePath);
        // Values starting with "http" are skipped, since an absolute path may hold a URL that has
        // no local folder.
        if (filename != null && !filename.StartsWith("http"))
        {
            var directoryName = Path.GetDirectoryName(filename);
            if (!String.IsNullOrWhiteSpace(directoryName))
            {
                return directoryName;
            }
        }
        // Used when no local path exists or it has no directory part.
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
    }

    public string SuggestLocalFolderName(string filename)
    {
        // Routing the string through GetFilePath lets the cloud directories map it before a folder
        // is chosen.
        var filePath = GetFilePath(filename);
        return SuggestLocalFolderName(filePath);
    }

    #endregion

    private sealed class FullAccess : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
