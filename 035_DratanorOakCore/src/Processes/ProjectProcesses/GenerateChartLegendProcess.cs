using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Upgrades;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

/// <summary>
/// Adds a legend for the plot definition beside the page object holding it, on its page, upgraded
/// as the upgrader upgrades every object. A plot definition that already has a legend, or that no
/// page object holds, leaves the project unchanged. The configuration is taken for the handler's
/// call; no file says what of it the generation reads.
/// </summary>
public sealed class GenerateChartLegendProcess(PlotDefinitionKey plotDefinitionKey, IPageObjectUpgrader pageObjectUpgrader, IConfiguration configuration)
	: IProcess<Project, Project>
{
	private readonly IPageObjectUpgrader _pageObjectUpgrader = pageObjectUpgrader;

	private readonly PlotDefinitionKey _plotDefinitionKey = plotDefinitionKey;

	/// <summary>
	/// 100 by 200 beside the object's right edge, vertically centred on it, as the legends the
	/// label placement adds; without bounds at the page origin.
	/// </summary>
	private static Rectangle GenerateBounds(IPageObject pageObject)
	{
		const int width = 100;
		const int height = 200;

		if (pageObject.Position is IBoundsDefinition boundsDefinition)
		{
			double top = boundsDefinition.Bounds.Top + (boundsDefinition.Bounds.Height / 2.0) - (height / 2.0);
			return new Rectangle(boundsDefinition.Bounds.Right, top, width, height);
		}

		return new Rectangle(0, 0, width, height);
	}

	public Project Resolve(Project project)
	{
		if (project.FindPlotDefinitionReferences(_plotDefinitionKey).Any())
		{
			return project;
		}

		Maybe<FindResult<IPlotDefinition>> plotDefinition = project.FindPlotDefinition(_plotDefinitionKey);
		if (!plotDefinition.HasValue)
		{
			return project;
		}

		IPageObject pageObject = plotDefinition.Value.FindParent<IPageObject>().Value;
		Page page = plotDefinition.Value.FindParent<Page>().Value;

		IPageObject legend = _pageObjectUpgrader.Upgrade(ChartLegendObject.Create(PageObjectKey.CreateUnique(), _plotDefinitionKey,
			CustomPositionDefinition.Create(GenerateBounds(pageObject)), pageObject.LocalizationInfo));

		return ProjectVisitorModule.VisitPage(project, x => x.Key == page.Key ? x.WithObjects(x.Objects.Add(legend)) : x);
	}
}
