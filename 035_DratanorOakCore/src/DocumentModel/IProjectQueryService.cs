/*
 * Query surface over a project that finds data services, pages, page objects and their results by
 * key, wrapping each single lookup in Maybe so a miss needs no exception. It also enumerates all
 * page objects or those of one type, and hands out the project and its resources.
 */
using Dratanor.Data.DataServices;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.DocumentModel
{
    public interface IProjectQueryService
    {
        Maybe<IDataService> FindDataService(DataServiceKey dataServiceKey);

        Maybe<Page> FindPage(PageKey pageKey);

        Maybe<FindResult<IPageObject>> FindPageObject(PageObjectKey pageObjectKey);

        /// <summary>
        /// The generic overload limits matches to page objects of reference type T.
        /// </summary>
        Maybe<FindResult<T>> FindPageObject<T>(PageObjectKey pageObjectKey)
          where T : class, IPageObject;

        Maybe<IPageObjectResult> FindPageObjectResult(PageObjectKey pageObjectKey);

        Maybe<T> FindPageObjectResult<T>(PageObjectKey pageObjectKey)
          where T : class, IPageObjectResult;

        System.Collections.Generic.IEnumerable<IPageObject> FindPageObjects();

        System.Collections.Generic.IEnumerable<T> FindPageObjects<T>()
          where T : IPageObject;

        Maybe<RenderResult> FindRenderResult(PageObjectKey pageObjectKey);

        Project GetProject();

        ResourceCollection GetResources();
    }
}
