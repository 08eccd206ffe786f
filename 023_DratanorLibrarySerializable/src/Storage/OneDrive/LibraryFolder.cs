using Dratanor.Foundation;

namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// A folder of a library that is synced on its own.
/// </summary>
public sealed record LibraryFolder(string Id, string FolderName, Maybe<Mount> Mount);
