/*
 * Inserts one page object into a chosen page, first adding its data service to the project if no
 * service with the same key exists. The constructor rejects a data-driven object whose source key
 * differs from the given service. Resolve adds the service and then maps every page through
 * InsertIntoPage, which moves the object to the next legal position the positioning reports before
 * appending it.
 */
using System;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Processes
{
	public partial class InsertPageObjectProcess : IProcess<Project, Project>
	{
		private readonly Maybe<IDataService> _dataService;
		private readonly PageKey _pageKey;
		private readonly IPageObjectPositioning _pageObjectPositioning;
		private readonly IPageObject _pageObject;

		public InsertPageObjectProcess(
			PageKey pageKey,
			IPageObject pageObject,
			Maybe<IDataService> dataService,
			IPageObjectPositioning pageObjectPositioning)
		{
			// The key check runs only when a service is given and the object is data-driven;
			// otherwise any pairing is accepted.
			if (dataService.HasValue)
			{
				if (pageObject is IDataDrivenPageObject dataDrivenPageObject)
				{
					if (dataDrivenPageObject.DataSourceKey != dataService.Value.Key)
					{
						throw new ArgumentException("The data service key on the page object much match the one on the data service");
					}
				}
			}

			this._pageKey = pageKey;
			this._pageObject = pageObject;
			this._dataService = dataService;
			this._pageObjectPositioning = pageObjectPositioning;
		}

		/// <summary>
		/// Places the object at the next legal spot from its own position, as the program's
		/// positioning does.
		/// </summary>
		public InsertPageObjectProcess(PageKey pageKey, IPageObject pageObject, Maybe<IDataService> dataService)
			: this(pageKey, pageObject, dataService, new PageObjectPositioning())
		{
		}

		private static Project EnsureDataService(Project project, IDataService dataService)
		{
			// Services are matched by key alone, so if the project already holds one with this
			// key, that one is kept and the passed service is not added.
			var hasDataService = project.DataServices.Any(x => x.Key.Equals(dataService.Key));

			if (!hasDataService)
			{
				project = project.WithDataServices(project.DataServices.Add(dataService));
			}

			return project;
		}

		private Page InsertIntoPage(Page x)
		{
			if (x.Key != this._pageKey)
			{
				return x;
			}

			// The legal position is worked out against the page's existing objects, starting from
			// the object's own position.
			var position = this._pageObjectPositioning.GetNextLegalPosition(x, this._pageObject.Position);

			var pageObject = this._pageObject.WithPosition(position);

			return x.WithObjects(x.Objects.Add(pageObject));
		}

		public Project Resolve(Project input)
		{
			var project = _dataService.HasValue ? EnsureDataService(input, _dataService.Value) : input;
			// If no page has the key, the pages stay unchanged, but a missing data service has
			// still been added to the project.
			return project.WithDocument(project.Document.WithPages(project.Document.Pages.Select(InsertIntoPage).ToImmutableArray()));
		}
	}
}
