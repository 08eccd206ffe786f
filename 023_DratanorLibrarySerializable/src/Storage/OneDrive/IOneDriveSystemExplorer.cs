/*
 * Declares one operation, Discover, returning a system information object.
 */
namespace Dratanor.Library.Serializable.Storage.OneDrive;

public interface IOneDriveSystemExplorer
{
    OneDriveSystemInformation Discover();
}
