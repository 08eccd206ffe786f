namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// One library that the sync engine mounts: its registry key name, local folder and web address.
/// </summary>
public sealed record SyncEngineMountPoint(string Name, string MountPoint, string UrlNamespace);
