using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Logging;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Theming;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analysis;
using Dratanor.Grunt.OutputAdapters.PowerPoint.IO;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// Handles merging and saving the Project (document + data services) or the ProjectSnapShot (document) between multiple processes
    /// by reading and writing from disk.<para/>
    /// This class handles the logic of reading and writing from/to disk, as well as merging the data to/from disk.<para/>
    /// There is one FileSynchronizationService per PowerPoint Client Process.
    /// </summary>
    public class FileSynchronizationService
    {
        public FileSynchronizationService(IPowerPointFileHandler fileHandler, IProjectMergeService projectMergeService, Version currentVersion, PageSettings defaultPageSettings, IColorEnvironment colorEnvironment)
        {
            _fileHandler = fileHandler ?? throw new ArgumentNullException(nameof(fileHandler));
            _projectMergeService = projectMergeService ?? throw new ArgumentNullException(nameof(projectMergeService));
            _currentVersion = currentVersion ?? throw new ArgumentNullException(nameof(currentVersion));
            _defaultPageSettings = defaultPageSettings ?? throw new ArgumentNullException(nameof(defaultPageSettings));
            _colorEnvironment = colorEnvironment ?? throw new ArgumentNullException(nameof(colorEnvironment));
            _unusedDataServiceAnalyzer = new UnusedDataServiceAnalyzer();
        }

        /// <summary>
        /// If the server package has a value then checks the version stored in the server package with the version of the current control to see if
        /// they are the same, if so returns the server package else returns a new SerializationPackage with the server packages project and the current version. <para/>
        /// If the server package does not have a value then creates and returns a new SerializationPackage with a new Project and the current version.
        /// </summary>
        /// <param name="serverPackage">The server package to ensure.</param>
        /// <returns>A valid SerializationPackage.</returns>
        private SerializationPackage EnsurePackage(Maybe<SerializationPackage> serverPackage)
        {
            if (serverPackage.HasValue){
                if (serverPackage.Value.Version != _currentVersion)
                    return new SerializationPackage(LoadColorSchemes(serverPackage.Value.Project), _currentVersion);
                
                return serverPackage.Value;
            }

            return new SerializationPackage(new Project(ProjectKey.CreateUnique(), Document.Create(), ResourceCollection.Create(), ImmutableArray<IDataService>.Empty, _colorEnvironment.ColorSchemeGroups, ImmutableArray<IModifier>.Empty, _defaultPageSettings), _currentVersion);
        }

        /// <summary>
        /// Gathers the packages from the server and their related metadata nodes, leaving out the node this instance of the
        /// <see cref="FileSynchronizationService"/> class is working on (<see cref="_workingNodeId"/>).
        /// All remaining packages are read and merged together; the nodes of the merged packages are deleted from disk.
        /// The most important part of this method is the following:<para/>
        /// (1) If there are no server packages that can be found or read then returns empty. If there is just one, then its package & meta data are returned.<para/>
        /// (2) We will NOT merge the server package that has the same node id as the working node.<para/>
        /// (3) During the merging process, possible version discrepancies and read or merge errors are taken into account, and will be included in the returned errors.
        /// </summary>
        /// <returns>The server package based on the serverpackage/meta given.</returns>
        private (Maybe<SerializationPackage> Package, Maybe<PowerPointMetaDataNode> MetaData, ImmutableArray<IProjectMergeNotification> Errors) GetServerPackage(ImmutableArray<PowerPointMetaDataNode> metaDatas)
        {
            var optionalNodes = new List<PowerPointMetaDataNode>();

            var errors = ImmutableArray<IProjectMergeNotification>.Empty;
           
            //(2)
            foreach (var node in metaDatas)
            {
                // With no working node yet, every node on disk is a merge candidate; otherwise
                // this instance's own node is left out.
                if (!_workingNodeId.HasValue || _workingNodeId.Value != node.NodeId) 
                        optionalNodes.Add(node);
            }
                
            //(1)
            if (optionalNodes.Count == 0)
                return (Maybe<SerializationPackage>.Empty, Maybe<PowerPointMetaDataNode>.Empty, errors);

            var mergeStack = new Stack<(Maybe<PowerPointMetaDataNode> MetaNode, SerializationPackage Package)>();
            // Nodes are pushed in reverse, so the first node in metaDatas ends up on top of the
            // stack and is popped first.
            for (int i = optionalNodes.Count - 1; i >= 0; i--)
            {
                var n = optionalNodes[i];
                // A node written by a newer version is still read and merged; the newer version is
                // only reported as a notification.
                if (_currentVersion.CompareTo(n.MetaData.Version) < 0)
                    errors = errors.Add(new SerializationSyncronizationNotificationNewerVersion(n.MetaData.Version));

                // A node that cannot be read is logged and skipped, so one bad file does not stop
                // the other nodes from merging.
                try
                {
                    var package = _fileHandler.ReadPackage(n.MetaData);

                    mergeStack.Push((n, package));
                }
                catch (Exception exc)
                { 
                    errors = errors.Add(new SerializationSyncronizationNotificationReadError());
                    Logger.Log(exc);
                }
            }

            // Every candidate failed to read, so the caller sees no server package, only the read
            // errors.
            if (mergeStack.Count == 0)
                return (Maybe<SerializationPackage>.Empty, Maybe<PowerPointMetaDataNode>.Empty, errors);

            // The stack is folded pairwise until one package is left. For example, 3 nodes give 2
            // merges and 3 deletions.
            while (mergeStack.Count > 1)
            {
                //First pop out the server package package
                var serverPackage = mergeStack.Pop();
                //Then pop off the newer package package.
                var olderPackage = mergeStack.Pop();

                // If the merge throws, the result is the top package unchanged plus an error, so
                // the other package's data is dropped from the result and its node is kept on disk.
                var result = this.Merge(serverPackage.Package, olderPackage.Package);
                var merged = !ReferenceEquals(result.Package, serverPackage.Package);
                //Push the server package back onto the stack (as a merged package)
                //Set the metadonde to null as we will be deleting that metadata to sync the state.
                mergeStack.Push((Maybe<PowerPointMetaDataNode>.Empty, result.Package));

                errors = errors.AddRange(result.Errors);

                // Source nodes are deleted only after their merged content is back on the stack.
                if (serverPackage.MetaNode.HasValue)
                    _fileHandler.DeleteNode(serverPackage.MetaNode.Value);
                if (merged && olderPackage.MetaNode.HasValue)
                    _fileHandler.DeleteNode(olderPackage.MetaNode.Value);
            }


            // A single readable node comes back with its own metadata node; a merged result comes
            // back with an empty node.
            var data = mergeStack.Pop();
            return (data.Package, data.MetaNode, errors);
        }

        /// <summary>
        /// Gets the working node from the given enumerable based on the assigned working node id (-> <see cref="_workingNodeId"/>).
        /// If the id does not have a value then returns an empty maybe, else using the given enumerable, 
        /// uses the given id predicate to try to find the first new metadata whose id matches the passed in working node id.
        /// If there are multiple entires of metadata for any reason that with the same id, this function will return the first one that matches.
        /// </summary>
        /// <param name="metaDatas">An enumerable containing metadata to search through.</param>
        /// <returns></returns>
        private Maybe<PowerPointMetaDataNode> GetWorkingNode(ImmutableArray<PowerPointMetaDataNode> metaDatas)
        {
            if (!_workingNodeId.HasValue)
                return Maybe<PowerPointMetaDataNode>.Empty;

            // Returns the first match if more than one node has the same id.
            return metaDatas.MaybeFirst(n => n.NodeId == _workingNodeId.Value);
        }

        /// <summary>
        /// Checks if the given package is considered empty, meaning there are no page objects on the pages of the given packages Project.Document.
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        private bool IsPackageEmpty(SerializationPackage package) => !package.Project.Document.Pages.SelectMany(x => x.Objects).Any();


        /// <summary>
        /// Loads the color schemes from the color environment into the given projects ColorSchemes,
        /// by merging the current color schemes with the new color schemes pulled from the color environment.
        /// </summary>
        private Project LoadColorSchemes(Project project)
        {
            // A scheme is added only when no scheme already in the group is data-equal to it.
            void MergeScheme(IColorScheme candidate, ImmutableArray<IColorScheme>.Builder builder)
            {
                foreach (var builderScheme in builder)
                {
                    if (builderScheme.IsDataEqual(candidate))
                        return;
                }

                builder.Add(candidate);
            }

            // Groups are matched by name, so project and environment groups with the same name are
            // combined into one.
            var builders = new Dictionary<string, ImmutableArray<IColorScheme>.Builder>();

            ImmutableArray<IColorScheme>.Builder GetBuilderForGroup(Dictionary<string, ImmutableArray<IColorScheme>.Builder> source, string groupName)
            {
                if (!source.TryGetValue(groupName, out var builder))
                {
                    builder = ImmutableArray.CreateBuilder<IColorScheme>();
                    // This adds to the captured builders dictionary, not to the source parameter;
                    // both are the same dictionary at every call.
                    builders.Add(groupName, builder);
                }

                return builder;
            }

            foreach (var group in project.ColorSchemes)
            {
                var builder = GetBuilderForGroup(builders, group.Name);
                // The project's own schemes are added without a duplicate check, so they keep
                // their order and any duplicates among them.
                builder.AddRange(group.ColorSchemes);
            }

            foreach (var group in _colorEnvironment.ColorSchemeGroups)
            {
                var builder = GetBuilderForGroup(builders, group.Name);
                foreach (var colorScheme in group.ColorSchemes)
                {
                    MergeScheme(colorScheme, builder);
                }
            }

            // Output order follows Dictionary enumeration, which is not guaranteed to match the
            // order the groups were added in.
            var colorGroups = ImmutableArray.CreateBuilder<ColorSchemeGroup>(builders.Count);
            foreach (var pair in builders)
            {
                var group = new ColorSchemeGroup(pair.Key, pair.Value.ToImmutable());
                colorGroups.Add(group);
            }

            var immColorGroups = colorGroups.ToImmutableArray();
            project = project.WithColorSchemes(immColorGroups);

            return project;
        }

        /// <summary>
        /// Given the old server version, tries to merge the old server version into the current version.
        /// Returns back a new SerializationMergeResult that contains the new generated SerializationPackage
        /// as a result, and any notifications that occurred during the merge.
        /// </summary>
        private SerializationMergeResult MergeCurrent(SerializationPackage server, SerializationPackage current, SerializationPackage working)
        {
            try
            {
                // Three-way merge: the server package is merged with the current project, using
                // the last package this instance wrote as the common base.
                var (project, errors) = _projectMergeService.MergeThreeWay(server.Project, current.Project, working.Project);
                
                return new SerializationMergeResult(new SerializationPackage(project, _currentVersion), errors);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
                // On failure the server package is returned unchanged, so the local edits from
                // this save are not in the result.
                return new SerializationMergeResult(server, ImmutableArray.Create<IProjectMergeNotification>(new ErrorProjectMergeNotification()));
            }
        }

        /// <summary>
        /// Merges the package 2 into package 1, returning a new SerializationMergeResult with the package and any errors that have occurred.
        /// If an exception is thrown when attempting to merge the packages, the exception is logged, then a new serialization merge result is
        /// created containing the old server package and an error.
        /// </summary>
        private SerializationMergeResult Merge(SerializationPackage package1, SerializationPackage package2)
        {
            try
            {
                var (project, errors) = _projectMergeService.MergeTwoWay(package1.Project, package2.Project);
                
                return new SerializationMergeResult(new SerializationPackage(project, _currentVersion), errors);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);

                return new SerializationMergeResult(package1, ImmutableArray.Create<IProjectMergeNotification>(new ErrorProjectMergeNotification()));
            }
        }
        /// <summary>
        /// Replace the current working node (if any) with the given package and working node, synchronizing state to disk but delete/write _workingNodeId and _workingPackage.
        /// In the simplest perspective this method will replace the PowerPointMetaDataNode if there is one with the new updated package.
        /// This function is used to SerializationPackage/PowerPointMetaDataNode state in the FileSynchronizationService instance.
        /// </summary>
        /// <param name="package">The package to create</param>
        /// <param name="workingNode">The actual metadata node to delete if there is one on disk.</param>
        private void ReplaceWorkingNode(SerializationPackage package, Maybe<PowerPointMetaDataNode> workingNode)
        {
            // Skips disk I/O when nothing has changed since the last write.
            if (package.IsDataEqual(_workingPackage))
                return;

            try
            {
                // An empty document is never written; the working id is cleared, so later server
                // gathers include every node.
                if (IsPackageEmpty(package))
                    _workingNodeId = null;
                else
                    _workingNodeId = _fileHandler.WritePackage(package);

                // The in-memory state is updated before the old node is deleted, so a failed
                // delete still leaves the new node recorded.
                _workingPackage = package;

                if (workingNode.HasValue)
                    _fileHandler.DeleteNode(workingNode.Value);
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException("Failed to replace working node", exc);
            }
        }

        internal SerializationLoadResult Load()
        {
            // Load is only valid before a working node exists; after that, SyncronizeAndSave keeps
            // the state.
            if (_workingNodeId.HasValue)
                throw new InvalidOperationException("Load cannot be called after synchroniation has begun");

            var metaDatas = _fileHandler.ReadMetaData();
            var (package, optionalNode, errors) = GetServerPackage(metaDatas);

            //Ensures that a package is never empty. If its empty creates a new one and returns it
            //Otherwise uses the package that resides on disk.
            var newerPackage = EnsurePackage(package);

            if (optionalNode.HasValue)
            {
                // The single server node found on disk is adopted as this instance's working node
                // instead of being written again.
                _workingNodeId = optionalNode.Value.NodeId;
                _workingPackage = newerPackage;
            }
            else
                //Else there never was a working node so we create a new working node based off the latest package.
                this.ReplaceWorkingNode(newerPackage, Maybe<PowerPointMetaDataNode>.Empty);

            return new SerializationLoadResult(newerPackage.Project, errors);
        }
        internal SerializationSyncronizationResult SyncronizeAndSave(Project currentProject)
        {
            if (currentProject is null)
                throw new ArgumentNullException(nameof(currentProject));

            // Unused data services are removed before merging, so they are never written to disk.
            currentProject = _unusedDataServiceAnalyzer.Analyze(currentProject);

            var currentPackage = new SerializationPackage(currentProject, _currentVersion);

            var metaDatas = _fileHandler.ReadMetaData();
            // The working node is looked up before GetServerPackage runs, because that call
            // excludes it and deletes the nodes it merges.
            var workingNode = this.GetWorkingNode(metaDatas);

            var (serverPackage, serverNode, serverErrors) = this.GetServerPackage(metaDatas);

            //No vaiid server package (server nodes) were found.            
            if (!serverPackage.HasValue)
            {
                /*
                 NOTE: In the case of someone only having one instance of the client running, we will go through this code path on every 'save' event. This is because
                 every save event will create a new PowerPointMetaDataNode, and we will be forced to replace the working node with the current package as its the only version
                 that exists. As most users will probably only have one instance running, I decided not having a server node or having to check if nodes were different would be better
                 than keeping track of them, because in this case we will essentially write the same node twice (quick save and save). If a user however keeps 2 or more PowerPoint Clients 
                 running (the intial is intended scenario for sync/merging), they wont be running into this section of code.
                 */
                this.ReplaceWorkingNode(currentPackage, workingNode);
                // IsUpdated is false because no other instance's data was merged in.
                return new SerializationSyncronizationResult(currentPackage.Project, false, serverErrors);
            }

            // _workingPackage can still be null here if Load was never called.
            var mergeResult = this.MergeCurrent(serverPackage.Value, currentPackage, _workingPackage);

            var newPackage = mergeResult.Package;

            serverErrors = serverErrors.AddRange(mergeResult.Errors);

            // Upgrades the version tag and the color schemes when the merged package is not at the
            // current version.
            newPackage = EnsurePackage(newPackage);

            // When the merge added nothing to an existing server node, that node is reused as the
            // working node instead of writing a duplicate.
            if (serverNode.HasValue && serverPackage.Value.Project.IsDataEqual(mergeResult.Package.Project))
            {
                _workingNodeId = serverNode.Value.NodeId;
                _workingPackage = newPackage;

                if (workingNode.HasValue)
                    _fileHandler.DeleteNode(workingNode.Value);
            }
            else
                this.ReplaceWorkingNode(newPackage, workingNode);

            return new SerializationSyncronizationResult(newPackage.Project, true, serverErrors);
        }
        readonly IPowerPointFileHandler _fileHandler;
        readonly IProjectMergeService _projectMergeService;
        readonly UnusedDataServiceAnalyzer _unusedDataServiceAnalyzer;
        readonly Version _currentVersion;
        readonly PageSettings _defaultPageSettings;
        readonly IColorEnvironment _colorEnvironment;

        /// <summary>
        /// Null means this instance has no node on disk; it is used to leave its own node out of
        /// the merge.
        /// </summary>
        Guid? _workingNodeId;
        SerializationPackage _workingPackage;
    }

    class SerializationSyncronizationResult
    {
        internal SerializationSyncronizationResult(Project project, bool isUpdated, ImmutableArray<IProjectMergeNotification> errors)
        {
            Project = project;
            IsUpdated = isUpdated;
            Errors = errors;
        }
        internal Project Project { get; }
        public bool IsUpdated { get; }
        public ImmutableArray<IProjectMergeNotification> Errors { get; }
    }
    class SerializationLoadResult
    {
        internal SerializationLoadResult(Project project, ImmutableArray<IProjectMergeNotification> errors)
        {
            Project = project;
            Errors = errors;
        }
        internal Project Project { get; }
        public ImmutableArray<IProjectMergeNotification> Errors { get;  }
    }
}
