using System;

namespace Dratanor.Library.Serializable.Storage;

/// <summary>
/// A file in a OneDrive or SharePoint library, kept as its web address so that it can be found
/// through whatever local folder syncs the library on the machine that opens it.
/// </summary>
public sealed class OneDriveFilePath : IFilePath
{
    public OneDriveFilePath(string url)
    {
        Path = url ?? throw new ArgumentNullException(nameof(url));
    }

    /// <summary>The web address of the file.</summary>
    public string Path { get; }

    public string GetFileUrl() => Path;

    /// <summary>The last segment of the address: ".../Docs/Book.xlsx" gives "Book.xlsx".</summary>
    public string GetFileName() => Path.Substring(Path.LastIndexOf('/') + 1);

    public bool Equals(IFilePath other)
        => other is OneDriveFilePath oneDrive && string.Equals(Path, oneDrive.Path, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj) => obj is IFilePath other && Equals(other);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Path);

    public override string ToString() => Path;

    /// <summary>
    /// Workbooks, JSON import definitions and local template folders store their file as an
    /// <see cref="IFilePath"/>; this writes the path itself.
    /// </summary>
    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<OneDriveFilePath>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Path));
        }
    }
}
