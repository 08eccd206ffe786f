namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// Where a library or folder is synced on this machine.
/// </summary>
public sealed record Mount(string MountId, string MountPoint);
