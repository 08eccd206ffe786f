namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// A OneDrive account as the registry lists it; Cid names its settings file.
/// </summary>
public sealed record RegistryAccount(string Name, string Cid, string DisplayName);
