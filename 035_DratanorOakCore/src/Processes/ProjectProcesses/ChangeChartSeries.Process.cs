using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using DocumentProject = Dratanor.Oak.Core.DocumentModel.Project;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att ändra diagramserier i ett projekt.
/// </summary>
public sealed class ChangeChartSeriesProcess : IProcess<ProjectResult, DocumentProject>
{
    /// <summary>
    /// Skapar en ny instans av ChangeChartSeriesProcess med angiven plotdefinitionsnyckel och process.
    /// </summary>
    /// <param name="plotDefinitionKey">Nyckeln för plotdefinitionen vars serier ska ändras.</param>
    /// <param name="process">Processen för att ändra serierna.</param>
    public ChangeChartSeriesProcess(
        PlotDefinitionKey plotDefinitionKey,
        IProcess<ImmutableArray<SeriesDefinition>, ImmutableArray<SeriesDefinition>> process)
    {
        // Chart objects without a plot definition with this key keep their original page object.
        PlotDefinitionKey = plotDefinitionKey;
        Process = process;
    }
    
    /// <summary>Hämtar nyckeln för plotdefinitionen vars serier ska ändras.</summary>
    public PlotDefinitionKey PlotDefinitionKey { get; }
    
    /// <summary>Hämtar processen för att ändra serierna.</summary>
    public IProcess<ImmutableArray<SeriesDefinition>, ImmutableArray<SeriesDefinition>> Process { get; }
    
    /// <summary>Löst objekt från sidobjektsresultat.</summary>
    /// <param name="objects">Objekten att lösa från.</param>
    /// <returns>De lösta objektet.</returns>
    private ImmutableArray<IPageObject> Resolve(FunctionalList<IPageObjectResult> objects) => 
        objects.Select(o => Resolve(o)).ToImmutableArray();
    
    /// <summary>Löst objekt från diagramobjektsresultat.</summary>
    /// <param name="cor">Diagramobjektsresultatet att lösa från.</param>
    /// <returns>Det lösta objektet.</returns>
    private IPageObject Resolve(ChartObjectResult cor)
    {
        // If more than one plot definition has the key, only the first one is changed.
        var definition = cor
            .PlotDefinitions
            .Where(x => x.PlotDefinitionKey == PlotDefinitionKey)
            .FirstOrDefault();
        
        if(definition == null)
            return cor.PageObject;

        // The process works on resolved series, and each result is turned back with Structure.Bake
        // and then set on the original structure, so the result types stay in step with the
        // document model.
        return Process
            .Resolve(definition.PlotDefinition.Series.Items)
            .Pipe(x => x.Select(s => cor.Structure.Bake(s)).ToImmutableArray())
            .Pipe(cor.Structure.Original.WithSeries)
            .Pipe(cor.ChartObject.WithStructure);
    }
    
    /// <summary>Löst objekt från sidobjektsresultat.</summary>
    /// <param name="result">Sidobjektsresultatet att lösa från.</param>
    /// <returns>Det lösta objektet.</returns>
    private IPageObject Resolve(IPageObjectResult result) => 
        result switch {
            ChartObjectResult cor => Resolve(cor),
            TableObjectResult tor => Resolve(tor),
            _ => result.PageObject
        };
    
    /// <summary>Löst objekt från tabellobjektsresultat.</summary>
    /// <param name="tor">Tabellobjektsresultatet att lösa från.</param>
    /// <returns>Det lösta objektet.</returns>
    private IPageObject Resolve(TableObjectResult tor) => 
        tor.TableObject;
    
    /// <summary>Löst dokument från dokumentresultat.</summary>
    /// <param name="documentResult">Dokumentresultatet att lösa från.</param>
    /// <returns>Det lösta dokumentet.</returns>
    public Document Resolve(DocumentResult documentResult) => 
        documentResult.Document.WithPages(Resolve(documentResult.Pages));

    /// <summary>Löst sidor från sidresultater.</summary>
    /// <param name="pages">De sidresultat att lösa från.</param>
    /// <returns>De lösta sidorna.</returns>
    public ImmutableArray<Page> Resolve(FunctionalList<PageResult> pages) => 
        pages.Select(p => Resolve(p)).ToImmutableArray();

    /// <summary>Löst sida från sidresultat.</summary>
    /// <param name="pageResult">Sidresultatet att lösa från.</param>
    /// <returns>Den lösta sidan.</returns>
    public Page Resolve(PageResult pageResult) => 
        pageResult.Page.WithObjects(Resolve(pageResult.Objects));

    /// <summary>Bearbetar projektisresultatet för att ändra diagramserier.</summary>
    /// <param name="input">Projektisresultatet att bearbeta.</param>
    /// <returns>Det uppdaterade projektet med ändrade serier.</returns>
    public DocumentProject Resolve(ProjectResult input) => 
        input.Project.WithDocument(Resolve(input.Document));
}
