/*
 * Adds to a project those supplied resources whose keys it lacks, migrating each from its legacy
 * form first; resources already in the project are left as they are.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Behavior.Processes
{
	public class MergeMissingResourcesProcess : IProcess<Project, Project>
	{
		private readonly ImmutableArray<IResourceItem> _resources;

		public MergeMissingResourcesProcess(ImmutableArray<IResourceItem> resources)
		{
			this._resources = resources;
		}

		private IResourceItem Migrate(IResourceItem resource)
		{
			return ResourceMigrator.MigrateFromLegacyItem(resource);
		}

		/// <summary>
		/// The check is only against the project's existing collection, so two supplied items
		/// sharing a key both pass. Where and Select are deferred, so filtering and migration run
		/// only when AddResources enumerates the result.
		/// </summary>
		private IEnumerable<IResourceItem> MissingResources(ResourceCollection projectResources)
		{
			bool filter(IResourceItem x)
			{
				return projectResources.FindItem(x.Key).HasValue == false;
			}

			return this._resources
				.Where(filter)
				.Select(this.Migrate);
		}

		public Project Resolve(Project project)
		{
			var resources = this.MissingResources(project.Resources);

			return project.Resources.AddResources(resources)
				.Pipe(project.WithResources);
		}
	}
}
