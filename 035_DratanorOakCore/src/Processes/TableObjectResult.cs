/*
 * Holds the outcome of processing one table object: the object itself, page settings, data
 * service, pipeline data, structure snapshot, modifiers, plot definition results, syntax package
 * result and warnings. The same result is presented through several page-object result interfaces,
 * and each of them reads these stored values. The constructor also derives a CellTableResult from
 * the structure and package once, so every property only returns stored data.
 */
using System.Collections.Immutable;
using System;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Snapshot = Dratanor.Oak.Core.Tables.Structure.Snapshot;

namespace Dratanor.Oak.Core.Processes;

public sealed class TableObjectResult : IPageObjectResult, IDataEquatable<IPageObjectResult>,
   IRenderablePageObjectResult, IDataPageObjectResult, IModifiablePageObjectResult, IPlotPageObjectResult, IDataDrivenPageObjectResult
{
    public TableObjectResult(
        TableObject tableObject,
        PageSettings pageSettings,
        IDataService dataService,
        PipelineData data,
        Snapshot structure,
        ModifierCollection modifiers,
        ImmutableArray<PlotDefinitionResult> plotDefinitions,
        ISyntaxPackageResult package,
        ImmutableList<IPageObjectNotification> warnings)
    {
        // Each reference argument except modifiers is checked for null and throws
        // ArgumentNullException. Modifiers and plotDefinitions are stored as given.
        TableObject = tableObject ?? throw new ArgumentNullException(nameof(tableObject));
        PageSettings = pageSettings ?? throw new ArgumentNullException(nameof(pageSettings));
        DataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
        Data = data ?? throw new ArgumentNullException(nameof(data));
        Structure = structure ?? throw new ArgumentNullException(nameof(structure));
        Modifiers = modifiers;
        PlotDefinitions = plotDefinitions;
        Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
        Package = package ?? throw new ArgumentNullException(nameof(package));
        // This is built from the parameters after their null checks have passed, so
        // CellTableResult never receives a null structure or package.
        CellTableResult = new CellTableResult(structure, package);
    }

    public CellTableResult CellTableResult { get; }

    /// <summary>
    /// DataDrivenPageObject, ModifiablePageObject and PageObject all return the same TableObject
    /// instance, typed for each interface.
    /// </summary>
    public IDataDrivenPageObject DataDrivenPageObject => TableObject;

    public PipelineData Data { get; }

    public IDataService DataService { get; }

    public IModifiablePageObject ModifiablePageObject => TableObject;

    public ModifierCollection Modifiers { get; }

    public ISyntaxPackageResult Package { get; }

    public IPageObject PageObject => TableObject;

    public PageSettings PageSettings { get; }

    public ImmutableArray<PlotDefinitionResult> PlotDefinitions { get; }

    /// <summary>
    /// Position is read through TableObject on each access rather than stored.
    /// </summary>
    public IPositionDefinition Position => TableObject.Position;

    public Snapshot Structure { get; }

    public TableObject TableObject { get; }

    public ImmutableList<IPageObjectNotification> Warnings { get; }

    /// <summary>
    /// Data equality here is identity. The result is true only when other is this very instance, so
    /// two results built from equal inputs still compare unequal, and null or a result of another
    /// type gives false.
    /// </summary>
    public bool IsDataEqual(IPageObjectResult? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not TableObjectResult)
        {
            return false;
        }

        return ReferenceEquals(this, other);
    }
}
