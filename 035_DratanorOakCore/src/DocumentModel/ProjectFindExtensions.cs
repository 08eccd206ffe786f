using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Finds the parts of a project by their keys. A page object is found with its page as parent, a
/// plot definition with its page object and page, so callers can walk up from what they found.
/// </summary>
public static class ProjectFindExtensions
{
    private static IEnumerable<FindResult<IPageObject>> PageObjects(Project project) =>
        project.Document.Pages.SelectMany(page => page.Objects.Select(pageObject =>
            new FindResult<IPageObject>(pageObject, new FindResult<Page>(page, new FindResult<Project>(project, Maybe<IFindResult>.Empty)))));

    public static Maybe<Page> FindPage(this Project project, PageKey pageKey) =>
        project.Document.Pages.FirstOrDefault(x => x.Key == pageKey);

    public static Maybe<FindResult<IPageObject>> FindPageObject(this Project project, PageObjectKey pageObjectKey) =>
        PageObjects(project).FirstOrDefault(x => x.Result.Key == pageObjectKey);

    /// <summary>
    /// Empty when the key names no page object, or one of another type.
    /// </summary>
    public static Maybe<FindResult<T>> FindPageObject<T>(this Project project, PageObjectKey pageObjectKey)
        where T : class, IPageObject =>
        project.FindPageObject(pageObjectKey) is { HasValue: true } found && found.Value.Result is T pageObject
            ? new FindResult<T>(pageObject, ((IFindResult)found.Value).Parent)
            : Maybe<FindResult<T>>.Empty;

    public static Maybe<IDataService> FindDataService(this Project project, DataServiceKey dataServiceKey) =>
        project.DataServices.FirstOrDefault(x => x.Key == dataServiceKey) is { } dataService ? new Maybe<IDataService>(dataService) : Maybe<IDataService>.Empty;

    /// <summary>
    /// The page objects that take their data from the service.
    /// </summary>
    public static ImmutableArray<FindResult<IDataDrivenPageObject>> FindDataServiceUsages(this Project project, DataServiceKey dataServiceKey) =>
        PageObjects(project)
            .Where(x => x.Result is IDataDrivenPageObject dataDriven && dataDriven.DataSourceKey == dataServiceKey)
            .Select(x => new FindResult<IDataDrivenPageObject>((IDataDrivenPageObject)x.Result, ((IFindResult)x).Parent))
            .ToImmutableArray();

    public static Maybe<FindResult<IPlotDefinition>> FindPlotDefinition(this Project project, PlotDefinitionKey plotDefinitionKey) =>
        PageObjects(project)
            .SelectMany(x => x.Result.GetPlotDefinitions().Select(plotDefinition => new FindResult<IPlotDefinition>(plotDefinition, x)))
            .FirstOrDefault(x => x.Result.Key == plotDefinitionKey);

    /// <summary>
    /// The page objects (e.g. legends) that show the plot definition of another; each is its own
    /// parent page object, under its page.
    /// </summary>
    public static IEnumerable<FindResult<IPlotDefinitionReference>> FindPlotDefinitionReferences(this Project project, PlotDefinitionKey plotDefinitionKey) =>
        PageObjects(project)
            .Where(x => x.Result is IPlotDefinitionReference reference && reference.PlotKey == plotDefinitionKey)
            .Select(x => new FindResult<IPlotDefinitionReference>((IPlotDefinitionReference)x.Result, x));
}
