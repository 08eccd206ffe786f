/*
 * Bundles everything produced for one chart object: the object itself, page settings, pipeline
 * data, the data service, the structure snapshot, modifiers, the syntax package, the warnings and
 * one plot definition result. The class implements several page-object result interfaces, and each
 * view hands back the same chart object. The obsolete Series property takes the series of the
 * first plot definition so that older callers still work.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using static Dratanor.Oak.Core.DocumentModel.ChartStructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Processes;

public sealed class ChartObjectResult : IDataDrivenPageObjectResult, IDataPageObjectResult, IModifiablePageObjectResult, IPlotPageObjectResult, IRenderablePageObjectResult
{
	public ChartObjectResult(
		ChartObject chartObject,
		PageSettings pageSettings,
		PipelineData data,
		IDataService dataService,
		Snapshot structure,
		ModifierCollection modifiers,
		PlotDefinitionResult plotDefinitionResult,
		ISyntaxPackageResult package,
		ImmutableList<IPageObjectNotification> warnings)
	{
		// Every reference argument except plotDefinitionResult is checked for null here, so a
		// missing dependency fails at construction rather than at first use.
		ChartObject = chartObject ?? throw new ArgumentNullException(nameof(chartObject));
		PageSettings = pageSettings ?? throw new ArgumentNullException(nameof(pageSettings));
		Data = data ?? throw new ArgumentNullException(nameof(data));
		DataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
		Structure = structure ?? throw new ArgumentNullException(nameof(structure));
		Modifiers = modifiers ?? throw new ArgumentNullException(nameof(modifiers));
		// The array always holds exactly one entry: the plot definition passed in.
		PlotDefinitions = [plotDefinitionResult];
		Package = package ?? throw new ArgumentNullException(nameof(package));
		Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
	}

	public ChartObject ChartObject { get; }
	/// <summary>
	/// DataDrivenPageObject, ModifiablePageObject and PageObject all return the same ChartObject
	/// instance under different interface types.
	/// </summary>
	public IDataDrivenPageObject DataDrivenPageObject => ChartObject;
	public PipelineData Data { get; }
    public IDataService DataService { get; }
	public IModifiablePageObject ModifiablePageObject => ChartObject;
	public ModifierCollection Modifiers { get; }
	public ISyntaxPackageResult Package { get; }
	public IPageObject PageObject => ChartObject;
    public PageSettings PageSettings { get; }
    public ImmutableArray<PlotDefinitionResult> PlotDefinitions { get; }
    /// <summary>
    /// Position is read from the chart object on each access and is not stored separately.
    /// </summary>
    public IPositionDefinition Position => ChartObject.Position;
	[Obsolete("Use PlotDefinitons instead")]
	public ImmutableArray<SeriesResult> Series
	{
		get
		{
			// Only the first plot definition counts. Its series are filtered to SeriesResult, so
			// other series types are dropped. For example, a definition with three series, two of
			// them SeriesResult, yields two. With no definition the result is an empty array.
			PlotDefinitionResult? cd = PlotDefinitions.FirstOrDefault();
			return cd is null
				? []
				: cd.Series.OfType<SeriesResult>().ToImmutableArray();
		}
	}
	public Snapshot Structure { get; }
	public ImmutableList<IPageObjectNotification> Warnings { get; }

	public bool IsDataEqual(IPageObjectResult other)
	{
		if (ReferenceEquals(this, other))
			return true;
		
		if (other is not ChartObjectResult r)
			return false;
			
		return ReferenceEquals(this, other);
	}
}
