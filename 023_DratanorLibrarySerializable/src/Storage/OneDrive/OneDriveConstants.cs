namespace Dratanor.Library.Serializable.Storage.OneDrive;

/// <summary>
/// Registry keys, under HKEY_CURRENT_USER, where the OneDrive client keeps its settings.
/// </summary>
internal static class OneDriveConstants
{
    public const string SubKeyOneDrive = @"Software\Microsoft\OneDrive";
    public const string SubKeyOneDriveAccounts = @"Software\Microsoft\OneDrive\Accounts";
    public const string SubKeySyncOneDrive = @"Software\SyncEngines\Providers\OneDrive";
}
