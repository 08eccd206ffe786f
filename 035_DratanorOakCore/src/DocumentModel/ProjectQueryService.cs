using Dratanor.Data.DataServices;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.DocumentModel
{
    /// <summary>
    /// The lookups of the window's project as the latest result of its pipeline holds it: the project's parts are
    /// found in the project, the results of its page objects in the result. What is not found is an empty Maybe.
    /// </summary>
    public sealed class ProjectQueryService : IProjectQueryService
    {
        private readonly IResultInspector _resultInspector;

        public ProjectQueryService(IResultInspector resultInspector)
        {
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public Maybe<IDataService> FindDataService(DataServiceKey dataServiceKey) => GetProject().FindDataService(dataServiceKey);

        public Maybe<Page> FindPage(PageKey pageKey) => GetProject().FindPage(pageKey);

        public Maybe<FindResult<IPageObject>> FindPageObject(PageObjectKey pageObjectKey) => GetProject().FindPageObject(pageObjectKey);

        public Maybe<FindResult<T>> FindPageObject<T>(PageObjectKey pageObjectKey) where T : class, IPageObject
            => GetProject().FindPageObject<T>(pageObjectKey);

        public Maybe<IPageObjectResult> FindPageObjectResult(PageObjectKey pageObjectKey)
            => _resultInspector.FindPageObjectResult(pageObjectKey) is { } result ? new Maybe<IPageObjectResult>(result) : Maybe<IPageObjectResult>.Empty;

        public Maybe<T> FindPageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult
            => _resultInspector.FindPageObjectResult<T>(pageObjectKey);

        public IEnumerable<IPageObject> FindPageObjects() => GetProject().Document.Pages.SelectMany(page => page.Objects);

        public IEnumerable<T> FindPageObjects<T>() where T : IPageObject => FindPageObjects().OfType<T>();

        public Maybe<RenderResult> FindRenderResult(PageObjectKey pageObjectKey) => _resultInspector.FindRenderResult(pageObjectKey);

        public Project GetProject() => _resultInspector.GetProject();

        public ResourceCollection GetResources() => _resultInspector.GetResources();
    }
}
