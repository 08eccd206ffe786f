/*
 * Abstracts reading the local OneDrive folder path and account list from the registry.
 */
namespace Dratanor.Library.Serializable.Storage.OneDrive {
    public interface IOneDriveRegistryInfoFinder {
        RegistryInfo ReadRegistryInformation();
    }
}
