/*
 * Builds a fake OneDrive installation under a temporary folder: the settings ini files and a mount
 * directory, with a fixed registry answer in place of the real registry lookup. The explorer reads
 * these files, the directory finder turns mounted libraries into file service directories, and
 * FileService uses those directories to keep files inside a library by their web address and every
 * other file by its local path. Dispose removes the whole folder after each test.
 */
using System.Collections.Immutable;
using System.Text;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Serializable.Storage.OneDrive;
using Xunit;

namespace Dratanor.Tests.Library;

/// <summary>
/// A OneDrive program folder laid out as the client writes it, read through the explorer and the
/// directory finder that the file service uses.
/// </summary>
public sealed class OneDriveStorageTests : IDisposable
{
    /// <summary>
    /// A new GUID for each test instance keeps tests that run in parallel from sharing the same
    /// files.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "dratanor-onedrive-" + Guid.NewGuid().ToString("N"));
    private readonly string _mount;

    public OneDriveStorageTests()
    {
        _mount = Path.Combine(_root, "OneDrive");
        // The settings folder is named by the account name, and the ini file below by the account
        // id. Both match the registry account given in FindDirectories.
        var settings = Path.Combine(_root, "Program", "settings", "Personal");
        Directory.CreateDirectory(settings);
        Directory.CreateDirectory(_mount);
        File.WriteAllLines(Path.Combine(settings, "abc.ini"),
        [
            "library = 1 4 ABC123!101 1 \"OneDrive - Personal\" Me personal \"" + _mount + "\" 1 1234-abcd",
            "libraryScope = 2 3b+7 1 \"Team\" \"Team site\" 3 \"https://contoso.example/sites/team\" \"x\" cd 99 ab 1 \"\" 0 5678-ef",
        ], Encoding.Unicode);
        File.WriteAllLines(Path.Combine(settings, "ClientPolicy.ini"),
            ["DavUrlNamespace = ignored", "DavUrlTemplate = https://d.docs.live.net/{hexcid}/{path}"], Encoding.Unicode);
        File.WriteAllLines(Path.Combine(settings, "ClientPolicy_abcd.ini"),
            ["DavUrlTemplate = https://contoso.example/sites/team/{path}"], Encoding.Unicode);
    }

    public void Dispose() => Directory.Delete(_root, recursive: true);

    private ImmutableArray<IFileServiceCloudDirectory> FindDirectories()
    {
        // The registry answer gives the program folder and a single account, so only that
        // account's settings are read.
        var registry = new FixedRegistry(new RegistryInfo(Path.Combine(_root, "Program"), [new RegistryAccount("Personal", "abc", "Me")]));
        var explorer = new OneDriveSystemExplorer(new FileSystem(), registry);
        return new FileServiceCloudDirectoryFinder(explorer).FindDirectories();
    }

    [Fact]
    public void OnlyMountedLibrariesBecomeDirectoriesWithTheirWebAddress()
    {
        var directory = Assert.IsType<FileServiceOneDriveDirectory>(Assert.Single(FindDirectories()));

        Assert.Equal("Personal", directory.Name);
        // The template's {hexcid} placeholder is filled with the account id "abc", and {path} is
        // left empty to give the library's root address.
        Assert.Equal("https://d.docs.live.net/abc/", directory.UrlNamespace);
        Assert.Equal(_mount, directory.MountPoint);
    }

    [Fact]
    public void ALocalFileInTheLibraryIsKeptByItsWebAddressAndFoundAgainLocally()
    {
        var directory = (FileServiceOneDriveDirectory)Assert.Single(FindDirectories());
        var local = Path.Combine(_mount, "Docs", "Book.xlsx");

        var path = Assert.IsType<OneDriveFilePath>(directory.HandlePath(local));

        Assert.Equal("https://d.docs.live.net/abc/Docs/Book.xlsx", path.GetFileUrl());
        Assert.Equal("Book.xlsx", path.GetFileName());
        // The web address leads back to the same file path that the local path gave.
        Assert.Equal(path, directory.HandlePath("https://d.docs.live.net/abc/Docs/Book.xlsx"));
        // The relative path uses forward slashes even though the local path used the system
        // separator.
        Assert.Equal("Docs/Book.xlsx", directory.GetRelativePath(path));
        Assert.Null(directory.HandlePath(Path.Combine(_root, "Elsewhere", "Book.xlsx")));
        // This folder's name only starts with the mount path's text and is not inside the mount,
        // so it is not part of the library.
        Assert.Null(directory.HandlePath(_mount + "Backup" + Path.DirectorySeparatorChar + "Book.xlsx"));
    }

    [Fact]
    public async Task TheFileServiceKeepsLibraryFilesByWebAddressAndOtherFilesByTheirPath()
    {
        var registry = new FixedRegistry(new RegistryInfo(Path.Combine(_root, "Program"), [new RegistryAccount("Personal", "abc", "Me")]));
        var service = new FileService(new FileServiceCloudDirectoryFinder(new OneDriveSystemExplorer(new FileSystem(), registry)));
        // Preload is awaited before any lookup, so the service has found its directories first.
        await service.Preload(CancellationToken.None);
        var local = Path.Combine(_mount, "Docs", "Book.xlsx");
        var elsewhere = Path.Combine(_root, "Elsewhere", "Book.xlsx");

        var inLibrary = service.GetFilePath(local);
        var outside = service.GetFilePath(elsewhere);

        Assert.IsType<OneDriveFilePath>(inLibrary);
        // The display path joins the library name and the relative path with " > ".
        Assert.Equal("Personal > Docs/Book.xlsx", service.GetDisplayPath(inLibrary));
        Assert.Equal(local, service.GetLocalFilePath(inLibrary));
        // The suggested folder is the file's own folder inside the mount.
        Assert.Equal(Path.Combine(_mount, "Docs"), service.SuggestLocalFolderName(local));
        // A file outside every library is kept as a plain AbsoluteFilePath and is displayed by
        // that path.
        Assert.Equal(new AbsoluteFilePath(elsewhere), outside);
        Assert.Equal(elsewhere, service.GetDisplayPath(outside));
    }

    [Fact]
    public void NothingIsFoundWhenOneDriveIsNotInstalled()
    {
        // A null registry answer means OneDrive is not installed: the finder returns an empty list
        // and does not throw.
        var explorer = new OneDriveSystemExplorer(new FileSystem(), new FixedRegistry(null));

        Assert.Empty(new FileServiceCloudDirectoryFinder(explorer).FindDirectories());
    }

    private sealed class FixedRegistry(RegistryInfo info) : IOneDriveRegistryInfoFinder
    {
        public RegistryInfo ReadRegistryInformation() => info;
    }
}
