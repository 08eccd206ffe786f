/*
 * Locates the local OneDrive folder and lists the OneDrive accounts recorded under the current
 * user's registry hive. ReadRegistryInformation resolves the folder first and returns null when
 * none is found; only then does it enumerate account subkeys through the injected IRegistry. The
 * injected environment and file system are used only for the fallback folder lookup.
 * FindMountPoints reads sync-engine subkeys directly through Microsoft.Win32.Registry instead of
 * the injected registry.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using Dratanor.Library.Environment;
using Dratanor.Library.IO;
using Dratanor.Library.Registry;
using Microsoft.Win32;

namespace Dratanor.Library.Serializable.Storage.OneDrive {
    public sealed class OneDriveRegistryInfoFinder : IOneDriveRegistryInfoFinder {
        private readonly ISystemEnvironment _environment;
        private readonly IFileSystem _fileSystem;
        private readonly IRegistry _registry;

        public OneDriveRegistryInfoFinder(IRegistry registry, ISystemEnvironment environment, IFileSystem fileSystem) {
            _registry = registry;
            _environment = environment;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// An iterator that yields one mount point per subkey holding both string values MountPoint
        /// and UrlNamespace. Subkeys missing either value are skipped, and a missing root key
        /// yields nothing. Keys are opened only while enumeration runs.
        /// </summary>
        private IEnumerable<SyncEngineMountPoint> FindMountPoints() {
            using (var root = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(OneDriveConstants.SubKeySyncOneDrive))
                if (root != null)
                    foreach (string subKeyName in root.GetSubKeyNames())
                        using (var tenant = root.OpenSubKey(subKeyName)) {
                            var mountPoint = tenant.GetValue("MountPoint") as string;
                            var urlNamespace = tenant.GetValue("UrlNamespace") as string;
                            if (mountPoint != null && urlNamespace != null)
                                yield return new SyncEngineMountPoint(subKeyName, mountPoint, urlNamespace);
                        }
        }

        /// <summary>
        /// Prefers the CurrentVersionPath registry value and returns its parent directory. That
        /// path is not checked for existence. Without the value, it falls back to
        /// LocalApplicationData\Microsoft\OneDrive and returns null if that directory is absent.
        /// </summary>
        private string FindOneDriveFolderPath() {
            var currentVersionPath = _registry.GetString(RegistryHive.CurrentUser,
                                                         OneDriveConstants.SubKeyOneDrive,
                                                         "CurrentVersionPath");
            if (currentVersionPath != null) {
                var folder = new DirectoryInfo(currentVersionPath);
                return folder.Parent.FullName; // return the parent of the version directory
            }
            // no registry value, go by default
            var oneDrivePath = Path.Combine(_environment.GetFolderPath(
                                                                       System.Environment.SpecialFolder.LocalApplicationData),
                                            "Microsoft",
                                            "OneDrive");
            if (!_fileSystem.DirectoryExists(oneDrivePath)) return null;
            return oneDrivePath;
        }

        /// <summary>
        /// Returns null when no OneDrive folder is found. Otherwise it adds one RegistryAccount per
        /// account subkey that has a cid value; DisplayName may be null.
        /// </summary>
        public RegistryInfo ReadRegistryInformation() {
            var accounts = ImmutableArray.CreateBuilder<RegistryAccount>();
            var path = FindOneDriveFolderPath();
            if (path == null) return null;
            var accountNames = _registry.GetSubKeyNames(RegistryHive.CurrentUser,
                                                        OneDriveConstants.SubKeyOneDriveAccounts);
            foreach (var accountName in accountNames) {
                // Path.Combine joins with the platform separator, which on Windows is the
                // backslash that registry subkey paths also use.
                var subKeyPath = Path.Combine(OneDriveConstants.SubKeyOneDriveAccounts, accountName);
                var cid = _registry.GetString(RegistryHive.CurrentUser, subKeyPath, "cid");
                var displayName = _registry.GetString(RegistryHive.CurrentUser, subKeyPath, "DisplayName");
                // Accounts without a cid are dropped, because Discover needs the cid to locate the
                // account's settings file.
                if (cid != null)
                    accounts.Add(new RegistryAccount(accountName, cid, displayName));
            }
            return new RegistryInfo(path, accounts.ToImmutable());
        }
    }
}
