/*
 * Builds a view of the local OneDrive setup: accounts, their library scopes and the folders under
 * each scope, with mount points and each library's DAV URL namespace. Discover takes the folder
 * path and accounts from the registry finder. It parses each account's cid-named settings file
 * into scope and folder lines using three regular expressions. For each scope it then reads a
 * ClientPolicy file to obtain the DAV URL. The private nested classes hold the intermediate parse
 * results.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dratanor.Foundation;
using Dratanor.Library.IO;
using Dratanor.Logging;

namespace Dratanor.Library.Serializable.Storage.OneDrive {
    public sealed class OneDriveSystemExplorer : IOneDriveSystemExplorer {
        /// <summary>
        /// Matches libraryFolder lines; the scopeId group links a folder to its scope line's id.
        /// </summary>
        private static readonly Regex s_libFolderRegex;
        /// <summary>
        /// Matches the single personal library line; its fields become a scope of type "2" with an
        /// empty identifier.
        /// </summary>
        private static readonly Regex s_libPersonalRegex;
        /// <summary>
        /// Matches libraryScope lines; the firstPart and secondPart groups together form the
        /// library identifier used in the ClientPolicy file name.
        /// </summary>
        private static readonly Regex s_libScopeRegex;
        private readonly IFileSystem _fileSystem;
        private readonly IOneDriveRegistryInfoFinder _oneDriveRegistryInfo;

        /// <summary>
        /// All three patterns are anchored with ^ and $ and ignore case, so a line must match as a
        /// whole. Each is compiled once and shared by every instance.
        /// </summary>
        static OneDriveSystemExplorer() {
            s_libPersonalRegex
                = new Regex(
                            @"^library\s*=\s*(?<id>[0-9]+)\s([0-9]+)\s(?<mountId>[0-9a-fA-F!]+)\s([0-9]+)\s""([^""]+)""\sMe\spersonal\s""(?<mountPoint>[^""]*)""\s(?<mounted>[0-9]+)\s([0-9a-f-]+).*$",
                            RegexOptions.Compiled | RegexOptions.IgnoreCase);
            s_libScopeRegex = new Regex(
                                        @"^libraryScope\s*=\s*(?<id>[0-9]+)\s(?<mountId>[0-9a-f+]+)\s([0-9]+)\s""(?<name>[^""]+)""\s""([^""]+)""\s(?<type>[0-9]+)\s""(?<url>[^""]+)""\s(""[^""]+"")\s(?<secondPart>[0-9a-f]+)\s(?<webId>[0-9a-f]+)\s(?<firstPart>[0-9a-f]+)\s([0-9]+)\s""(?<mountPoint>[^""]*)""\s(?<mounted>[0-9]+)\s([0-9a-f-]+).*$",
                                        RegexOptions.Compiled | RegexOptions.IgnoreCase);
            s_libFolderRegex = new Regex(
                                         @"^libraryFolder\s*=\s*(?<id>[0-9]+)\s(?<scopeId>[0-9]+)\s(?<mountId>[0-9a-f+]+)\s([0-9]+)\s""(?<mountPoint>[^""]*)""\s(?<mounted>[0-9]+)\s""(?<folderName>[^""]+)""\s([0-9a-f-]+).*$",
                                         RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }

        public OneDriveSystemExplorer(IFileSystem fileSystem, IOneDriveRegistryInfoFinder oneDriveRegistryInfo) {
            _fileSystem = fileSystem;
            _oneDriveRegistryInfo = oneDriveRegistryInfo;
        }

        /// <summary>
        /// Type "2" maps to ClientPolicy.ini. Every other type maps to
        /// ClientPolicy_&lt;identifier&gt;.ini. For example, type "3" with identifier "ab12" gives
        /// settings\&lt;account&gt;\ClientPolicy_ab12.ini under the OneDrive path.
        /// </summary>
        private string GetLibrarySettingsFilePath(string oneDrivePath,
                                                  string accountName,
                                                  string libraryIdentifier,
                                                  string type) {
            switch (type) {
                // personal library
                case "2": return Path.Combine(oneDrivePath, "settings", accountName, "ClientPolicy.ini");
                // Team Site Library
                case "3": return Path.Combine(oneDrivePath, "settings", accountName, "ClientPolicy_" + libraryIdentifier + ".ini");
                // Commercial Library
                case "4": return Path.Combine(oneDrivePath, "settings", accountName, "ClientPolicy_" + libraryIdentifier + ".ini");
                // Private Library?
                case "5": return Path.Combine(oneDrivePath, "settings", accountName, "ClientPolicy_" + libraryIdentifier + ".ini");
                // Unrecognised types still get a path in the non-personal pattern. They are logged
                // so new types can be noticed, instead of failing the scope.
                default: {
                    Logger.Log("Unknown OneDrive Library type: " + type,
                               $"Unknown OneDrive Library type: {type}. accountName:{accountName} libraryIdentifier:{libraryIdentifier}");
                    return Path.Combine(oneDrivePath, "settings", accountName, "ClientPolicy_" + libraryIdentifier + ".ini");
                }
            }
        }

        /// <summary>
        /// Reads the file as UTF-16 (Encoding.Unicode) and keeps only the DavUrlTemplate value. If
        /// that key appears more than once, the last occurrence wins.
        /// </summary>
        private LibrarySettings ReadLibrarySettingsFile(string path, string cid) {
            var lines = _fileSystem.ReadAllLines(path, Encoding.Unicode);
            string davUrlNamespace = null;

            foreach (var line in lines) {
                // Splits on the first '=' only, so any '=' inside the value is kept.
                var keyValuePair = line.Split(new[] {'='}, 2);

                if (keyValuePair.Length == 2) {
                    var key = keyValuePair[0].Trim();
                    var value = keyValuePair[1].Trim();

                    if (key == "DavUrlMatch") {
                        // ignore, not required
                    }
                    else if (key == "DavUrlNamespace") {
                        // personal library, ignore
                    }
                    else if (key == "DavUrlTemplate") {
                        // Substitutes the account cid and strips both path placeholders. For
                        // example, "base/{hexcid}/{path}" with cid "abc" becomes "base/abc/".
                        davUrlNamespace = value.Replace("{hexcid}", cid).Replace("{path}", "").Replace("{Path}", "");
                    }
                }
            }
            // Throws when the file has no DavUrlTemplate. Discover catches this per scope, so only
            // that scope is dropped.
            if (davUrlNamespace == null) throw new InvalidOperationException("Could not find DavUrlNamespace");
            return new LibrarySettings(davUrlNamespace);
        }

        /// <summary>
        /// Reads settings\&lt;account&gt;\&lt;cid&gt;.ini as UTF-16. Lines matching none of the
        /// patterns are ignored.
        /// </summary>
        private AccountSettings ReadSettingsFile(string oneDrivePath, string accountName, string cid) {
            var path = Path.Combine(oneDrivePath, "settings", accountName, cid + ".ini");
            var lines = _fileSystem.ReadAllLines(path, Encoding.Unicode);
            var scopes = ImmutableArray.CreateBuilder<LibraryScopeLine>();
            var folders = ImmutableArray.CreateBuilder<LibraryFolderLine>();
            foreach (var line in lines) {
                var personalMatch = s_libPersonalRegex.Match(line);
                if (personalMatch.Success) {
                    var id = personalMatch.Groups["id"].Value;
                    var mountId = personalMatch.Groups["mountId"].Value;
                    var mountPoint = personalMatch.Groups["mountPoint"].Value;
                    // Only a mounted value of exactly "1" counts as mounted; otherwise Mount stays
                    // empty.
                    var mounted = personalMatch.Groups["mounted"].Value == "1";
                    Maybe<Mount> mount = Maybe<Mount>.Empty;
                    if (mounted) mount = new Mount(mountId, mountPoint);
                    // The personal library gets the fixed type "2", so GetLibrarySettingsFilePath
                    // resolves it to ClientPolicy.ini.
                    scopes.Add(new LibraryScopeLine(id, "2", "", "Personal", mount));
                }
                var scopeMatch = s_libScopeRegex.Match(line);
                if (scopeMatch.Success) {
                    var id = scopeMatch.Groups["id"].Value;
                    var mountId = scopeMatch.Groups["mountId"].Value;
                    var mountPoint = scopeMatch.Groups["mountPoint"].Value;
                    var type = scopeMatch.Groups["type"].Value;
                    var name = scopeMatch.Groups["name"].Value;
                    var url = scopeMatch.Groups["url"].Value;
                    var mounted = scopeMatch.Groups["mounted"].Value == "1";
                    var firstPart = scopeMatch.Groups["firstPart"].Value;
                    var secondPart = scopeMatch.Groups["secondPart"].Value;
                    Maybe<Mount> mount = Maybe<Mount>.Empty;
                    // Unlike personal and folder lines, a scope line also needs a non-empty mount
                    // point to count as mounted.
                    if (mounted && !string.IsNullOrEmpty(mountPoint))
                        mount = new Mount(mountId, mountPoint);
                    // The identifier is firstPart followed directly by secondPart, with no
                    // separator.
                    scopes.Add(new LibraryScopeLine(id, type, firstPart + secondPart, name, mount));
                }
                else {
                    // Folder lines are tried only when the scope pattern did not match the line.
                    var folderMatch = s_libFolderRegex.Match(line);
                    if (folderMatch.Success) {
                        var id = folderMatch.Groups["id"].Value;
                        var scopeId = folderMatch.Groups["scopeId"].Value;
                        var mountId = folderMatch.Groups["mountId"].Value;
                        var mountPoint = folderMatch.Groups["mountPoint"].Value;
                        var folderName = folderMatch.Groups["folderName"].Value;
                        var mounted = folderMatch.Groups["mounted"].Value == "1";

                        Maybe<Mount> mount = Maybe<Mount>.Empty;
                        if (mounted)
                            mount = new Mount(mountId, mountPoint);
                        folders.Add(new LibraryFolderLine(id, scopeId, folderName, mount));
                    }
                }
            }
            return new AccountSettings(scopes.ToImmutable(), folders.ToImmutable());
        }

        /// <summary>
        /// Returns null when the registry finder finds no OneDrive folder. An exception while
        /// reading an account's cid settings file is not caught here and propagates out of
        /// Discover. An account is still added when all of its scopes fail.
        /// </summary>
        public OneDriveSystemInformation Discover() {
            var registryInfo = _oneDriveRegistryInfo.ReadRegistryInformation();
            if (registryInfo == null) return null;
            var accounts = ImmutableArray.CreateBuilder<Account>();
            foreach (var registryAccount in registryInfo.Accounts) {
                var accountSettings = ReadSettingsFile(registryInfo.Path,
                                                       registryAccount.Name,
                                                       registryAccount.Cid);
                var scopes = ImmutableArray.CreateBuilder<LibraryScope>();

                foreach (var scope in accountSettings.Scopes) {
                    // Errors for one scope, such as a missing ClientPolicy file or no
                    // DavUrlTemplate, are logged and skip only that scope.
                    try {
                        // Folders are assigned to a scope by matching the folder's ScopeId against
                        // the scope's Id.
                        var folderLines = accountSettings
                                          .Folders
                                          .Where(x => x.ScopeId == scope.Id)
                                          .ToImmutableArray();

                        var settingsPath = GetLibrarySettingsFilePath(registryInfo.Path,
                                                                      registryAccount.Name,
                                                                      scope.LibraryIdentifier,
                                                                      scope.Type);
                        var librarySettings = ReadLibrarySettingsFile(settingsPath, registryAccount.Cid);
                        var davUrlNamespace = librarySettings.DavUrlNamespace;

                        var folders = ImmutableArray.CreateBuilder<LibraryFolder>();
                        foreach (var folderLine in folderLines) folders.Add(new LibraryFolder(folderLine.Id, folderLine.FolderName, folderLine.Mount));
                        scopes.Add(new LibraryScope(scope.Id, davUrlNamespace, scope.Name, scope.Mount, folders.ToImmutable()));
                    }
                    catch (Exception ex) {
                        Logger.Log(ex);
                    }
                }

                accounts.Add(new Account(registryAccount.Name, scopes.ToImmutable()));
            }
            return new OneDriveSystemInformation(accounts.ToImmutable());
        }

        /// <summary>
        /// Parsed contents of one account's settings file: all scope lines and all folder lines,
        /// not yet grouped by scope.
        /// </summary>
        private class AccountSettings {
            public AccountSettings(ImmutableArray<LibraryScopeLine> scopes, ImmutableArray<LibraryFolderLine> folders) {
                Scopes = scopes;
                Folders = folders;
            }

            public ImmutableArray<LibraryFolderLine> Folders { get; }
            public ImmutableArray<LibraryScopeLine> Scopes { get; }
        }

        /// <summary>
        /// One parsed libraryFolder line; ScopeId refers to the Id of a LibraryScopeLine.
        /// </summary>
        private class LibraryFolderLine {
            public LibraryFolderLine(string id, string scopeId, string folderName, Maybe<Mount> mount) {
                Id = id;
                ScopeId = scopeId;
                FolderName = folderName;
                Mount = mount;
            }

            public string FolderName { get; }
            public string Id { get; }
            public Maybe<Mount> Mount { get; }
            public string ScopeId { get; }
        }

        /// <summary>
        /// One parsed personal or libraryScope line; Type and LibraryIdentifier select its
        /// ClientPolicy file.
        /// </summary>
        private class LibraryScopeLine {
            public LibraryScopeLine(string id, string type, string libraryIdentifier, string name, Maybe<Mount> mount) {
                Id = id;
                Type = type;
                LibraryIdentifier = libraryIdentifier;
                Name = name;
                Mount = mount;
            }

            public string Id { get; }
            public string LibraryIdentifier { get; }
            public Maybe<Mount> Mount { get; }
            public string Name { get; }
            public string Type { get; }
        }

        /// <summary>
        /// Result of reading a ClientPolicy file: the DavUrlTemplate with the cid filled in and
        /// path placeholders removed.
        /// </summary>
        private class LibrarySettings {
            public LibrarySettings(string davUrlNamespace) {
                DavUrlNamespace = davUrlNamespace;
            }

            public string DavUrlNamespace { get; }
        }
    }
}
