using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// A library of an account, with the web address of its files, where it is synced if it is, and
/// its separately synced folders.
/// </summary>
public sealed record LibraryScope(string Id, string DavUrlNamespace, string Name, Maybe<Mount> Mount, ImmutableArray<LibraryFolder> Folders);
