using System;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Storage.OneDrive;

namespace Dratanor.Library.Serializable.Storage;

/// <summary>
/// Lists the OneDrive libraries and folders that are synced on this machine: a library's files
/// are found under its web address, and a separately synced folder's under the library's address
/// followed by the folder name. Nothing is found when OneDrive is not installed.
/// </summary>
public sealed class FileServiceCloudDirectoryFinder : IFileServiceCloudDirectoryFinder
{
    private readonly IOneDriveSystemExplorer _explorer;

    public FileServiceCloudDirectoryFinder(IOneDriveSystemExplorer explorer)
    {
        _explorer = explorer ?? throw new ArgumentNullException(nameof(explorer));
    }

    public ImmutableArray<IFileServiceCloudDirectory> FindDirectories()
    {
        var information = _explorer.Discover();
        if (information == null)
            return [];

        var directories = ImmutableArray.CreateBuilder<IFileServiceCloudDirectory>();
        foreach (var account in information.Accounts)
            foreach (var scope in account.Scopes)
            {
                var urlNamespace = WithSlash(scope.DavUrlNamespace);
                if (scope.Mount.HasValue)
                    directories.Add(new FileServiceOneDriveDirectory(scope.Name, urlNamespace, scope.Mount.Value.MountPoint));

                foreach (var folder in scope.Folders)
                    if (folder.Mount.HasValue)
                        directories.Add(new FileServiceOneDriveDirectory(folder.FolderName,
                            WithSlash(urlNamespace + folder.FolderName), folder.Mount.Value.MountPoint));
            }

        return directories.ToImmutable();
    }

    private static string WithSlash(string url) => url.EndsWith("/") ? url : url + "/";
}
