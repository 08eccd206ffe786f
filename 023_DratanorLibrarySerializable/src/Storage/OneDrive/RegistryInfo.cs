using System.Collections.Immutable;

namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// The OneDrive program folder and the accounts signed in to it.
/// </summary>
public sealed record RegistryInfo(string Path, ImmutableArray<RegistryAccount> Accounts);
