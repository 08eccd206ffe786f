/*
 * Rebuilds a Project from a ProjectResult by walking document, pages, page objects and, for
 * charts, the plot definition, and calling a visitor at the chosen level. The public methods
 * compose private builders: a page-object visitor is wrapped into a page visitor, which is wrapped
 * into a document visitor applied through VisitDocument. At each level a result is treated as
 * unchanged only when the visitor returns the same reference it was given. Unchanged containers
 * are returned as the original instances, so nothing above them is rebuilt. A null result drops
 * that item from its container.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes;
namespace Dratanor.Oak.Core.Modules;

/// <summary>
/// Exposes several visitor methods that can replace nested parts of a project with new definitions.
/// </summary>
public static class ProjectResultVisitorModule
{
    /// <summary>
    /// Method type that can be used to visit <see cref="IPageObject"/>s in a project
    /// </summary>
    public delegate IPageObject PageObjectResultVisitor(IPageObjectResult pageObjectResult);

    /// <summary>
    /// Typed form used by the generic walker, which calls it only for results that are a TResult.
    /// </summary>
    public delegate T PageObjectResultVisitor<TResult, out T>(TResult pageObjectResult)
        where TResult : IPageObjectResult where T : IPageObject;

    /// <summary>
    /// Method type that can be used to visit <see cref="IPageObject"/>s in a project
    /// </summary>
    public delegate IPageObject PageObjectResultPathVisitor(PageKey pageKey, IPageObjectResult pageObjectResult);

    /// <summary>
    /// Typed form of the path visitor; it also receives the key of the page that holds the object.
    /// </summary>
    public delegate T PageObjectResultPathVisitor<TResult, T>(PageKey pageKey, TResult pageObjectResult)
        where TResult : IPageObjectResult where T : IPageObject;

    /// <summary>
    /// Method type that can be used to visit <see cref="IPlotDefinition"/>s in a project
    /// </summary>
    public delegate IPlotDefinition PlotDefinitionVisitor(PageKey pageKey, PlotDefinitionResult plotDefinition,
                                                          IPageObjectResult pageObjectResult, IPlotDefinition original);
    
    /// <summary>
    /// Method type that can be used to visit <see cref="IPlotDefinition"/>s in a project
    /// </summary>
    public delegate IPlotDefinition PlotDefinitionPathVisitor(PageKey pageKey, PageObjectKey pageObjectKey,
                                                              PlotDefinitionResult plotDefinition, IPlotDefinition original);

    /// <summary>
    /// Returns a <see cref="Project"/> where the <see cref="Document"/> contained inside the <see cref="ProjectResult"/> is replaced with the
    /// result of the visitor operation.
    /// </summary>
    public static Project VisitDocument(this ProjectResult project, Func<DocumentResult, Document> visitor)
    {
        var documentResult = project.Document;
        // The visitor builds a whole new Document from the document result.
        var newDocument = visitor(documentResult);
        // Only the document is swapped; every other part of the project comes from the wrapped
        // Project.
        return project.Project.WithDocument(newDocument);
    }

    /// <summary>
    /// Visit all <see cref="IPageObject"/>s in a <see cref="ProjectResult"/>.
    /// </summary>
    public static Project VisitPageObjectResult<TResult, T>(this ProjectResult projectResult,
                                                         PageObjectResultVisitor<TResult, T> visitor)
        where TResult : IPageObjectResult where T : IPageObject
          => VisitPageObjectOnProjectFunc<TResult, T>((_, p) => visitor(p))(projectResult);

    /// <summary>
    /// Visit all <see cref="Page"/>s in a <see cref="ProjectResult"/>.
    /// </summary>
    public static Project VisitPage(this ProjectResult projectResult, Func<PageResult, Page> visitor) =>
        VisitDocument(projectResult, x => VisitPage(x, visitor));

    /// <summary>
    /// Visit all <see cref="IPlotDefinition"/>s in a <see cref="ProjectResult"/>.
    /// </summary>
    public static Project VisitPlotdefinition(this ProjectResult projectResult, PlotDefinitionVisitor visitor) =>
        projectResult.Pipe(VisitPageObjectOnProjectFunc((a, b) =>
           VisitPlotDefinitionInChartObjectFunc(a,b, (c, _,
                                                      p, op) => visitor(c, p,
                                                                        b, op)
                                                                )));

    /// <summary>
    /// Applies the visitor to each object of one page and rebuilds the page only if at least one
    /// result differs from its original object.
    /// </summary>
    private static Page VisitPageObjectOnPageFunc(PageResult page, PageObjectResultPathVisitor visitor)
    {
        var pageChanged = false;
        // The capacity is the page's object count, because dropped objects can only shrink the
        // list.
        var builder = ImmutableArray.CreateBuilder<IPageObject>(page.Objects.Length);
        foreach (var original in page.Objects)
        {
            var po = original.PageObject;
            var res = visitor(page.Page.Key, original);
            // Reference comparison: an equal but newly built object still counts as a change and
            // forces a rebuild.
            if (!ReferenceEquals(res, po))
            {
                pageChanged = true;
                // A null result removes the object from the page.
                if (res != null)
                    builder.Add(res);
            }
            else
            {
                builder.Add(po);
            }
        }

        // Returning the original Page instance lets VisitPage see the page as unchanged, so the
        // document is not rebuilt either.
        if (!pageChanged)
            return page.Page;
        return page.Page.WithObjects(builder.ToImmutable());
    }

    /// <summary>
    /// The untyped page-object visitor lifted to the whole project through the page and document
    /// levels.
    /// </summary>
    private static Func<ProjectResult, Project> VisitPageObjectOnProjectFunc(PageObjectResultPathVisitor visitor) =>
        VisitPageOnProjectFunc(page => VisitPageObjectOnPageFunc(page,
                                                                 (pageKey, x) =>
                                                                     visitor(pageKey, x)));

    private static Func<ProjectResult, Project> VisitPageObjectOnProjectFunc<TResult, T>(PageObjectResultPathVisitor<TResult, T> visitor)
        where TResult : IPageObjectResult where T : IPageObject =>
        VisitPageOnProjectFunc(page => VisitPageObjectOnPageFunc(page,
                                                                 (pageKey, x) =>
                                                                 {
                                                                     // Results of other types return their own
                                                                     // PageObject, which is the same reference, so they
                                                                     // never mark the page as changed.
                                                                     if (x is not TResult result)
                                                                     {
                                                                         return x.PageObject;
                                                                     }

                                                                     // The typed result is widened to IPageObject so that
                                                                     // the untyped page walker can compare it by
                                                                     // reference.
                                                                     var res = (IPageObject)visitor(pageKey, result);
                                                                     return res;
                                                                 }));

    /// <summary>
    /// Lifts a page visitor to a function from project result to project by way of VisitDocument.
    /// </summary>
    private static Func<ProjectResult, Project> VisitPageOnProjectFunc(Func<PageResult, Page> visitor) =>
        project => VisitDocument(project, doc =>
                                              VisitPage(doc, visitor));

    /// <summary>
    /// Same rebuild-on-change pattern as the page-object walk, one level up, over the pages of a
    /// document.
    /// </summary>
    private static Document VisitPage(DocumentResult document, Func<PageResult, Page> visitor)
    {
        var documentChanged = false;
        var builder = ImmutableArray.CreateBuilder<Page>(document.Pages.Length);
        foreach (var original in document.Pages)
        {
            var p = original.Page;
            var res = visitor(original);
            // A page is counted as changed only when the visitor returns a different reference
            // from the original Page.
            if (!ReferenceEquals(res, p))
            {
                documentChanged = true;
                // A null page result removes that page from the document.
                if (res != null)
                    builder.Add(res);
            }
            else
            {
                builder.Add(p);
            }
        }

        // With no page changed, the original Document instance is returned unchanged.
        if (!documentChanged)
            return document.Document;
        return document.Document.WithPages(builder.ToImmutable());
    }

    /// <summary>
    /// Replaces the plot definition of a chart object; any other kind of page object is returned as
    /// is.
    /// </summary>
    private static IPageObject VisitPlotDefinitionInChartObjectFunc(PageKey pageKey, IPageObjectResult pageObjectResult,
                                                                    PlotDefinitionPathVisitor visitor)
    {
        // The non-chart branch returns the same reference, so the page walker treats that object
        // as unchanged.
        if (pageObjectResult is not ChartObjectResult cor)
            return pageObjectResult.PageObject;

        // Only the first entry of PlotDefinitions is visited; the visitor also gets the plot
        // definition held by the structure's original, and its result is set back on that original
        // structure.
        var newChartStructure = cor.PlotDefinitions.First().Pipe(x => visitor(pageKey, cor.ChartObject.Key, x, cor.Structure.Original
                                                                                                .PlotDefinition))
                                   .Pipe(cor.Structure.Original.WithPlotDefinition);

        return cor.ChartObject.WithStructure(newChartStructure);
    }
}
