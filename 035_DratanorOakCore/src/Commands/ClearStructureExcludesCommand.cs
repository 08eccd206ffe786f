/*
 * Removes the excludes from a table's or chart's data and writes the cleared data back with
 * recalculation. A normal data-driven result supplies its tabular form and data service directly.
 * An error result whose page object is still data-driven rebuilds the tabular from that page
 * object and from a data service looked up by its data source key. The runtime type of the cleared
 * data then decides whether a table process or a chart process runs.
 */
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ClearStructureExcludesCommand, ICommandContext>))]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
public sealed class ClearStructureExcludesCommandHandler : ICommandHandler<ClearStructureExcludesCommand, ICommandContext>
{
	public ClearStructureExcludesCommandHandler
	(
		IResultInspector ResultInspector,
		IDataBroker DataBroker
	)
	{
		_resultInspector = ResultInspector;
		_dataBroker = DataBroker;
	}

	public void Execute(ClearStructureExcludesCommand command, ICommandContext ctx)
	{
		var pageObjectResult = _resultInspector.FindPageObjectResult(command.PageObjectKey);
		if (pageObjectResult is null)
		{
			return;
		}

		// tabular keeps the data as it was before clearing, and clearedData holds the result of
		// ClearExcludes; both are handed to the process.
		IStructuredTabluarData tabular, clearedData;
		IEnumerable<(string, ITabularData)> dataService;
		if (pageObjectResult is IDataDrivenPageObjectResult dataDriven)
		{
			tabular = dataDriven.ToTabular();
			clearedData = tabular.ClearExcludes();
			dataService = dataDriven.DataService.Data.ToExternalSheets();
		}
		else if (pageObjectResult is ErrorPageObjectResult error &&
				 error.PageObject is IDataDrivenPageObject dataDrivenPageObject)
		{
			// Data unavailable (e.g. data source missing) — still strip excludes
			// using the PageObject's own table definition + cached data.
			var service = _resultInspector.FindDataService(dataDrivenPageObject.DataSourceKey);
			tabular = dataDrivenPageObject.ToTabular(service);
			clearedData = tabular.ClearExcludes();
			// When no data service is found for the key, dataService stays null and is passed on
			// as null.
			dataService = service?.Data.ToExternalSheets();
		}
		else
		{
			// Any other kind of result leaves the page object unchanged.
			return;
		}

		// The runtime type of the cleared data picks the process; any other type runs nothing. The
		// uncleared tabular is passed along, and the data is recalculated.
		if (clearedData is TableObjectTabular tableObjectTabular)
		{
			ctx.Run(new ChangePageObjectProcess<TableObject>
				(
					command.PageObjectKey,
					new SetTableTabularProcess
						(_dataBroker, tableObjectTabular, dataService, tabular,
							ShouldRecalculate: true)
				)
			);
		}
		else if (clearedData is ChartObjectTabular chartObjectTabular)
		{
			ctx.Run(new ChangePageObjectProcess<ChartObject>
			(
				command.PageObjectKey,
				new SetChartTabularProcess(_dataBroker, chartObjectTabular, dataService,
					tabular, ShouldRecalculate: true)
			));
		}
	}

	private IResultInspector _resultInspector;
	private IDataBroker _dataBroker;
}

public sealed record ClearStructureExcludesCommand(PageObjectKey PageObjectKey);
