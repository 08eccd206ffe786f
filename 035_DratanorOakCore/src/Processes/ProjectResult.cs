/*
 * Holds the outcome of a project run: the project, its data service results and the rendered
 * document, each required non-null, with data equality over all three.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.Infrastructure;
using System;

namespace Dratanor.Oak.Core.Processes
{
	public sealed class ProjectResult : IDataEquatable<ProjectResult>
	{
		public ProjectResult(
			Project project,
			DataServiceCollectionResult dataServices,
			DocumentResult doc)
		{
			Project = project ?? throw new ArgumentNullException(nameof(project));
			DataServices = dataServices ?? throw new ArgumentNullException(nameof(dataServices));

			Document = doc ?? throw new ArgumentNullException(nameof(doc));
		}

		public DataServiceCollectionResult DataServices { get; }
		public DocumentResult Document { get; }
		public Project Project { get; }

		public bool IsDataEqual(ProjectResult other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (other == null)
			{
				return false;
			}

			// All three comparisons run before being combined, so none short-circuits; the result
			// is true only when project, data services and document all compare data-equal.
			var documentEqual = other.Project.IsDataEqual(Project);
			var documentDataServicesEquals = other.DataServices.IsDataEqual(DataServices);
			var documentResultEquals = other.Document.IsDataEqual(Document);

			return
				documentEqual &&
				documentDataServicesEquals &&
				documentResultEquals;
		}
	}
}
