/*
 * Merges two serialized packages into one. Slides are matched by slide id and each keeps one
 * variant of its page and binding, while data services and color schemes from the first package
 * win over those from the second. The result takes the first package's project, with the merged
 * services, schemes and a new document, and is stamped with the given version. MergeTwoWay and
 * MergeThreeWay differ only in the conflict resolver they hand to MergePackages, and the three-way
 * form gives the working package to its resolver.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public static class SerializationPackageMergeProcess
    {
        #region private

        /// <summary>
        /// Groups schemes by group name. Every project1 scheme is kept, including repeats, while a
        /// project2 scheme joins the group of its own name only if its key appears nowhere in
        /// project1. Example: project1 has Brand with K1, and project2 has Brand with K1 and K2
        /// plus Extra with K1. The result is Brand with K1 and K2, and Extra exists but is empty.
        /// </summary>
        private static ImmutableArray<ColorSchemeGroup> MergeColorSchemes(Project project1, Project project2)
        {
            var serverSchemes = new Dictionary<string, ImmutableArray<IColorScheme>.Builder>();

            // Keys of all project1 schemes across every group, so a key match ignores the group
            // name.
            var dependencies = new HashSet<Key>();

            foreach (var serverGroup in project1.ColorSchemes)
            {
                if(!serverSchemes.TryGetValue(serverGroup.Name, out var builder))
                {
                    builder = ImmutableArray.CreateBuilder<IColorScheme>();
                    serverSchemes[serverGroup.Name] = builder;
                }
                foreach (var colorScheme in serverGroup.ColorSchemes)
                {
                    dependencies.Add(colorScheme.Key);
                    builder.Add(colorScheme);
                }
            }

            foreach (var currentGroup in project2.ColorSchemes)
            {
                if (!serverSchemes.TryGetValue(currentGroup.Name, out var builder))
                {
                    builder = ImmutableArray.CreateBuilder<IColorScheme>();
                    serverSchemes[currentGroup.Name] = builder;
                }
                foreach (var colorScheme in currentGroup.ColorSchemes)
                {
                    if(!dependencies.Contains(colorScheme.Key))
                        builder.Add(colorScheme);
                }
            }

            return serverSchemes.Select(x => new ColorSchemeGroup(x.Key, x.Value.ToImmutable())).ToImmutableArray();
        }

        private static ImmutableArray<Dratanor.Data.DataServices.IDataService> MergeCurrentDataServices(Project serverProject, Project currentProject, Project workingProject)
        {
            var dependencies = new HashSet<Dratanor.Data.DataServices.DataServiceKey>();
            var builder = ImmutableArray.CreateBuilder<Dratanor.Data.DataServices.IDataService>();
            
            foreach (var serverService in serverProject.DataServices)
            {
                dependencies.Add(serverService.Key);
                var currentService = currentProject.FindDataService(serverService.Key);
                var workingService = workingProject.FindDataService(serverService.Key);
                if (currentService.HasValue)
                {
                    // Check if the service instance has been modified
                    if (!workingService.HasValue || !currentService.Value.IsDataEqual(workingService.Value))
                    {
                        builder.Add(currentService.Value);
                        continue;
                    }
                }
                builder.Add(serverService);
            }

            for (int i = 0; i < currentProject.DataServices.Length; i++)
            {
                var service = currentProject.DataServices[i];
                if (!dependencies.Contains(service.Key))
                    builder.Add(service);
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// All of project1's services are kept in order, then each project2 service whose key
        /// project1 lacks. A key repeated inside project2 is added each time, since the set is not
        /// updated in the second loop.
        /// </summary>
        private static ImmutableArray<Dratanor.Data.DataServices.IDataService> MergeDataServices(Project project1, Project project2)
        {
            var dependencies = new HashSet<Dratanor.Data.DataServices.DataServiceKey>();
            var builder = ImmutableArray.CreateBuilder<Dratanor.Data.DataServices.IDataService>();

            foreach (var service1 in project1.DataServices)
            {
                dependencies.Add(service1.Key);
                builder.Add(service1);
            }

            foreach (var service2 in project2.DataServices)
            {
                if (!dependencies.Contains(service2.Key))
                    builder.Add(service2);
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// Merges two serialization packages. Page nodes in package1 are kept in their order, and page nodes in package2 
        /// are added right after. In the case of page conflicts in which the same slide exists in both packages with 
        /// different content, the conflict resolver decides which page is used.
        /// </summary>
        /// <returns>A package merge result holding the generated package and a collection of page sync details</returns>
        private static SerializationMergeResult MergePackages(SerializationPackage package1, SerializationPackage package2, Version currentVersion, IConflictResolver conflictResolver)
        {
            // Collects notifications from the resolver and wraps them with the final package.
            var notifications = new SerializationMergeResult.Builder();
            // Keyed by slide id; a slide id repeated within package1 makes Add throw.
            var nodes = new Dictionary<int, MergeSlideNode>();
            foreach (var binding in package1.ProjectBinding.PageBindings)
            {
                // Every binding must resolve to a page of its own project, or the merge throws.
                Dratanor.Library.Serializable.Maybe<Page> page = package1.Project.FindPage(binding.PageKey);
                if (!page.HasValue)
                {
                    throw new InvalidOperationException("PageBinder reference unresolved");
                }
                nodes.Add(binding.SlideId, new MergeSlideNode(binding.SlideId) { Variant1 = new MergeSlideVariant(binding, page.Value)});
            }

            foreach (var binding in package2.ProjectBinding.PageBindings)
            {
                Dratanor.Library.Serializable.Maybe<Page> page = package2.Project.FindPage(binding.PageKey);
                if (!page.HasValue)
                {
                    throw new InvalidOperationException("PageBinder reference unresolved");
                }
                MergeSlideNode node;
                // A slide seen in package1 gets package2's version as Variant2, and a later
                // package2 binding with the same id overwrites it. A slide found only in package2
                // is stored as Variant1 and is taken as is.
                if (nodes.TryGetValue(binding.SlideId, out node))
                {
                    node.Variant2 = new MergeSlideVariant(binding, page.Value);
                }
                else
                {
                    nodes.Add(binding.SlideId, new MergeSlideNode(binding.SlideId) { Variant1 = new MergeSlideVariant(binding, page.Value) });
                }
            }
            var pageBuilder = ImmutableArray.CreateBuilder<Page>();
            var pageBindingBuilder = ImmutableArray.CreateBuilder<PageBinding>();

            // Each slide yields exactly one page and its binding, so the merged document and
            // binding list have the same length and match by index.
            foreach (var node in nodes.Values)
            {
                MergeSlideVariant variant;
                if (node.Variant1 != null && node.Variant2 != null)
                {
                    // Identical pages, or two pages with no objects, count as no conflict and keep
                    // the package1 variant without a notification.
                    if (node.Variant1.Page.IsDataEqual(node.Variant2.Page))
                    {
                        variant = node.Variant1;
                    }
                    else if (node.Variant1.Page.Objects.Length == 0 &&
                             node.Variant2.Page.Objects.Length == 0)
                    {
                        variant = node.Variant1;
                    }
                    else
                    {
                        // Notifications arise only here: the resolver chooses the variant and
                        // supplies them.
                        var result = conflictResolver.ResolveSlideConflict(node.Variant1, node.Variant2);
                        variant = result.Item1;
                        notifications.AddRange(result.Item2);
                    }
                }
                else if (node.Variant1 != null)
                {
                    variant = node.Variant1;
                }
                else if (node.Variant2 != null)
                {
                    variant = node.Variant2;
                }
                else
                {
                    throw new InvalidOperationException("Merge node with no variant");
                }
                pageBuilder.Add(variant.Page);
                pageBindingBuilder.Add(variant.PageBinding);
            }

            var mergedDataServices = MergeDataServices(package1.Project, package2.Project);
            var mergedColorSchemes = MergeColorSchemes(package1.Project, package2.Project);
            var document = new Document(pageBuilder.ToImmutable());
            // Everything else on the project, and the project key below, comes from package1.
            var project = package1.Project.WithDataServices(mergedDataServices).WithColorSchemes(mergedColorSchemes).WithDocument(document);

            var projectBinding = new ProjectBinding(package1.ProjectBinding.ProjectKey, pageBindingBuilder.ToImmutable());
            // The merged package carries currentVersion whatever versions the inputs had.
            var package = new SerializationPackage(project, projectBinding, currentVersion);
            return notifications.ToResult(package);
        }

        /// <summary>
        /// Pairs the variants seen for one slide id; Variant2 is set only when both packages hold
        /// the slide.
        /// </summary>
        private class MergeSlideNode
        {
            public MergeSlideNode(int slideId)
            {
                SlideId = slideId;
            }

            public int SlideId { get; }
            public MergeSlideVariant Variant1 { get; set; }
            public MergeSlideVariant Variant2 { get; set; }
        }

        #endregion private

        #region internal

        /// <summary>
        /// Server is package1 and current is package2, so server pages come first and server
        /// services and schemes win. The working package goes to
        /// ProtectWorkingChangesConflictResolver, which is consulted only for slides whose pages
        /// differ and are not both empty.
        /// </summary>
        internal static SerializationMergeResult MergeThreeWay(SerializationPackage server, SerializationPackage current, SerializationPackage working, Version currentVersion)
        {
            if (server == null)
                throw new ArgumentNullException(nameof(server));

            if (current == null)
                throw new ArgumentNullException(nameof(current));

            if (working == null)
                throw new ArgumentNullException(nameof(working));

            if (currentVersion == null)
                throw new ArgumentNullException(nameof(currentVersion));

            return MergePackages(server, current, currentVersion,new ProtectWorkingChangesConflictResolver(working));
        }

        /// <summary>
        /// Uses SimpleConflictResolver, which takes package2's page only when package1's has no
        /// objects and package2's has some. Each conflict is reported by slide id.
        /// </summary>
        internal static SerializationMergeResult MergeTwoWay(SerializationPackage package1, SerializationPackage package2, Version currentVersion)
        {
            if (package1 == null)
                throw new ArgumentNullException(nameof(package1));

            if (package2 == null)
                throw new ArgumentNullException(nameof(package2));

            if (currentVersion == null)
                throw new ArgumentNullException(nameof(currentVersion));

            return MergePackages(package1, package2, currentVersion, new SimpleConflictResolver());
        }

        #endregion internal
    }

}
