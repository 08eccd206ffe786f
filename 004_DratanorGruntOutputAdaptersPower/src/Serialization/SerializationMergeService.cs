/*
 * Keeps a PowerPoint file's serialized project data in step with the open presentation. Each sync
 * reads the metadata nodes from the file handler and consumes every node except the one this
 * service wrote last. It merges those nodes into one server package, merges that with the caller's
 * package where needed, fits the result to the presentation and writes it back as the new working
 * node. The working node id and package written last are shared state that every later sync reads.
 * Load is refused once that id is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.IO;
using Dratanor.Foundation;
using Dratanor.Library.Serializable;
using Dratanor.Logging;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public class SerializationMergeService
    {
        private readonly Version _currentVersion;
        private readonly IPowerPointFileHandler _fileHandler;
        private readonly ISerializationPackageFitter _fitter;

        /// <summary>
        /// Id returned by the last successful WritePackage, and null until the first write. It
        /// blocks a second Load and keeps this service's own node out of the server merge.
        /// </summary>
        private Guid? _workingNodeId;

        /// <summary>
        /// Package last written as the working node. It is the base for the three-way merge and is
        /// returned unchanged when a sync finds no server data.
        /// </summary>
        private SerializationPackage _workingPackage;

        public SerializationMergeService(IPowerPointFileHandler fileHandler, ISerializationPackageFitter fitter, Version currentVersion)
        {
            _fileHandler = fileHandler ?? throw new ArgumentNullException(nameof(fileHandler));
            _fitter = fitter ?? throw new ArgumentNullException(nameof(fitter));
            _currentVersion = currentVersion ?? throw new ArgumentNullException(nameof(currentVersion));
        }

        /// <summary>
        /// Hands the optional merged data to the fitter, which builds the package from the
        /// presentation. An empty Maybe is passed on as is, and any exception from the fitter
        /// reaches the caller.
        /// </summary>
        private SerializationPackage FitToPresentation(Maybe<SerializationPackage> serverPackage)
        {
            try
            {
                return _fitter.Fit(serverPackage);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the merge of all non-working nodes plus the notifications collected while
        /// reading and merging them. It returns Empty when there are no such nodes or none could be
        /// read.
        /// </summary>
        private (Maybe<SerializationPackage> serverPackage, ImmutableArray<IProjectMergeNotification> notifications) GetServerPackage(
            ImmutableArray<PowerPointMetaDataNode> metaDatas)
        {
            var nodes = new List<PowerPointMetaDataNode>();

            var notifications = ImmutableArray<IProjectMergeNotification>.Empty;

            // Exclude any metadata that belongs in the WorkingData file
            foreach (var metaData in metaDatas)
            {
                // With no working id yet, every node counts as server data.
                if (!_workingNodeId.HasValue || _workingNodeId.Value != metaData.NodeId)
                {
                    nodes.Add(metaData);
                }
            }

            if (nodes.Count == 0)
            {
                return (Maybe<SerializationPackage>.Empty, notifications);
            }

            var stack = new Stack<SerializationPackage>();
            // Walking backwards leaves nodes[0] on top of the stack, so pops come out in list
            // order.
            for (var i = nodes.Count - 1; i >= 0; i--)
            {
                var node = nodes[i];
                // A node written by a newer version is still read, but it first adds a
                // newer-version notification, even if the read then fails.
                if (_currentVersion.CompareTo(node.MetaData.Version) < 0)
                {
                    notifications = notifications.Add(new SerializationSyncronizationNotificationNewerVersion(node.MetaData.Version));
                }
                try
                {
                    // A node whose read throws is skipped, logged and reported, so the merge
                    // continues with the remaining nodes.
                    var package = RetrievePackage(node);
                    stack.Push(package);
                }
                catch (Exception exception)
                {
                    notifications = notifications.Add(new SerializationSyncronizationNotificationReadError());
                    Logger.Log(exception);
                }
            }

            if (stack.Count == 0)
            {
                return (Maybe<SerializationPackage>.Empty, notifications);
            }

            // With nodes A, B, C the stack holds C, B, A from bottom to top. The first pass merges
            // A with B and pushes AB, and the second merges AB with C, so one package remains.
            while (stack.Count > 1)
            {
                // It is best to merge packages such that newly merged ones are added on the left, so that
                // the rightmost package, that is the newest node, always retains its page ordering
                var mergeResult = Merge(stack.Pop(), stack.Pop());
                stack.Push(mergeResult.Package);
                notifications = notifications.AddRange(mergeResult.Errors);
            }

            return (stack.Pop(), notifications);
        }

        /// <summary>
        /// Finds the node this service last wrote, so it can be deleted once a replacement is
        /// written. Returns Empty if no id is stored or the file no longer holds that node.
        /// </summary>
        private Maybe<PowerPointMetaDataNode> GetWorkingNode(ImmutableArray<PowerPointMetaDataNode> metaDatas)
        {
            if (!_workingNodeId.HasValue)
                return Maybe<PowerPointMetaDataNode>.Empty;

            return metaDatas.MaybeFirst(n => n.NodeId == _workingNodeId.Value);
        }

        /// <summary>
        /// Three-way merge of server data with the caller's current package, using the last working
        /// package as the base. Any exception is logged and the server package is returned unmerged
        /// with a merge-error notification.
        /// </summary>
        private SerializationMergeResult MergeCurrent(SerializationPackage server, SerializationPackage current, SerializationPackage working)
        {
            try
            {
                return SerializationPackageMergeProcess.MergeThreeWay(server, current, working, _currentVersion);
            }
            catch(Exception exception)
            {
                Logger.Log(exception);
                return new SerializationMergeResult(
                    server,
                    ImmutableArray.Create<IProjectMergeNotification>(new SerializationSyncronizationNotificationMergeError()));
            }
        }

        /// <summary>
        /// Two-way merge used to fold server nodes together. If it throws, package1 is kept,
        /// package2's content is left out of the result and a merge-error notification is added.
        /// </summary>
        private SerializationMergeResult Merge(SerializationPackage package1, SerializationPackage package2)
        {
            try
            {
                return SerializationPackageMergeProcess.MergeTwoWay(package1, package2, _currentVersion);
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
                return new SerializationMergeResult(
                    package1,
                    ImmutableArray.Create<IProjectMergeNotification>(new SerializationSyncronizationNotificationMergeError()));
            }
        }

        /// <summary>
        /// Writing before deleting means a failed write leaves the old working node in place. The
        /// stored id and package change only after WritePackage succeeds, and any failure,
        /// including one in the delete, surfaces as InvalidOperationException.
        /// </summary>
        private void ReplaceWorkingNode(SerializationPackage package, Maybe<PowerPointMetaDataNode> workingNode)
        {
            try
            {
                _workingNodeId = _fileHandler.WritePackage(package);
                _workingPackage = package;
                if (workingNode.HasValue)
                {
                    _fileHandler.DeleteNode(workingNode.Value);
                }
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Failed to replace working node", exception);
            }
        }

        /// <summary>
        /// The node is removed only after its package has been read, so a node whose read throws
        /// stays in the file.
        /// </summary>
        private SerializationPackage RetrievePackage(PowerPointMetaDataNode node)
        {
            var package = _fileHandler.ReadPackage(node.MetaData);
            _fileHandler.DeleteNode(node);
            return package;
        }

        /// <summary>
        /// Merges whatever server nodes exist, fits the result to the presentation and writes it as
        /// the first working node. With no server data the fitter receives Empty.
        /// </summary>
        internal SerializationLoadResult Load()
        {
            if (_workingNodeId.HasValue)
            {
                throw new InvalidOperationException("Load cannot be called after synchroniation has begun");
            }

            var metaDatas = _fileHandler.ReadMetaData();

            var (serverPackage, notifications) = GetServerPackage(metaDatas);

            var package = FitToPresentation(serverPackage);

            // Nodes read as server data were already deleted by RetrievePackage, so there is no
            // older working node to remove.
            ReplaceWorkingNode(package, Maybe<PowerPointMetaDataNode>.Empty);

            return new SerializationLoadResult(package, notifications);
        }

        /// <summary>
        /// With server data present, the caller's package is merged three-way, fitted and written,
        /// and the result flag is true. Otherwise the current package is written unfitted and the
        /// flag is false.
        /// </summary>
        internal SerializationSyncronizationResult SyncronizeAndSave(SerializationPackage currentPackage)
        {
            if (currentPackage == null)
                throw new ArgumentNullException(nameof(currentPackage));

            var metaDatas = _fileHandler.ReadMetaData();

            var (serverPackage, notifications) = GetServerPackage(metaDatas);

            var workingNode = GetWorkingNode(metaDatas);

            if (!serverPackage.HasValue)
            {
                // No server package to merge with, replace node with current
                ReplaceWorkingNode(currentPackage, workingNode);
                return new SerializationSyncronizationResult(_workingPackage, false, notifications);
            }

            // Merge-error notifications join the read notifications, so the caller sees both.
            var mergeResult = MergeCurrent(serverPackage.Value, currentPackage, _workingPackage);
            var newPackage = mergeResult.Package;
            notifications = notifications.AddRange(mergeResult.Errors);

            // Fitting again aligns the merged data with the presentation before it becomes the new
            // working node.
            newPackage = FitToPresentation(newPackage);
                
            ReplaceWorkingNode(newPackage, workingNode);
            return new SerializationSyncronizationResult(newPackage, true, notifications);
        }

        /// <summary>
        /// With no server nodes it writes nothing and returns the last working package with the
        /// flag false. createCurrent is called only when server data exists, so the caller builds
        /// its package only when a merge is needed.
        /// </summary>
        internal SerializationSyncronizationResult Syncronize(Func<Maybe<SerializationPackage>> createCurrent)
        {
            if (createCurrent == null)
            {
                throw new ArgumentNullException(nameof(createCurrent));
            }

            var metaDatas = _fileHandler.ReadMetaData();

            var (serverPackageMaybe, notifications) = GetServerPackage(metaDatas);

            var workingNode = GetWorkingNode(metaDatas);

            if (!serverPackageMaybe.HasValue)
            {
                return new SerializationSyncronizationResult(_workingPackage, false, notifications);
            }

            var serverPackage = serverPackageMaybe.Value;
            var currentPackage = createCurrent();
            // If createCurrent yields Empty, the server package is fitted and written without a
            // three-way merge.
            if (currentPackage.HasValue)
            {
                var mergeResult = MergeCurrent(serverPackage, currentPackage.Value, _workingPackage);
                serverPackage = mergeResult.Package;
            }

            serverPackage = FitToPresentation(serverPackage);

            ReplaceWorkingNode(serverPackage, workingNode);

            return new SerializationSyncronizationResult(serverPackage, true, notifications);
        }
    }
}
