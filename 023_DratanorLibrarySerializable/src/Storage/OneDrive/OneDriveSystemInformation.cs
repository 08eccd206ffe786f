using System.Collections.Immutable;

namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// Every OneDrive account on this machine with its libraries.
/// </summary>
public sealed record OneDriveSystemInformation(ImmutableArray<Account> Accounts);
