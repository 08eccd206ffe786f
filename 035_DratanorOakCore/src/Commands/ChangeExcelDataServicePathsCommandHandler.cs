/*
 * Points selected Excel data services at a new file and then fetches their data again. The handler
 * keeps a progress recording open for the whole call. From the pipeline's last result it picks
 * only the services that are both requested by key and Excel services. It then runs one composite
 * process holding a path change for each of them.
 */
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("04414BE5-09FA-481A-80CB-215F1C6FCE79")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
public sealed class ChangeExcelDataServicePathsCommandHandler : ICommandHandler<ChangeExcelDataServicePathsCommand, ICommandContext>
{
	private readonly IDataRequestService _dataRequestService;
	private readonly IProgressRecorder _progressRecorder;
	private readonly IProjectPipeline _projectPipeline;

	public ChangeExcelDataServicePathsCommandHandler(
		IProjectPipeline projectPipeline,
		IProgressRecorder progressRecorder,
		IDataRequestService dataRequestService)
	{
		_projectPipeline = projectPipeline;
		_progressRecorder = progressRecorder;
		_dataRequestService = dataRequestService;
	}

	public void Execute(ChangeExcelDataServicePathsCommand command, ICommandContext ctx)
	{
		using var progressRecorder = _progressRecorder.Record();

		var keys = command.Keys;
		var selectedExcelDataServices = _projectPipeline.LastResult.DataServices
			.Where(x => keys.Contains(x.Key))
			.OfType<ExcelDataService>()
			.Memoize();
		var raw = selectedExcelDataServices.Count();


		var compositeProject = selectedExcelDataServices
			.Select(x => new ChangeDataServiceProcess(
				x.Key,
				new ChangeExcelDataServiceFilePathProcess(command.NewFilePath, x)
				))
			.Pipe(CompositeProjectProcess.Create);


		ctx.Run(compositeProject);
		// Fetch gets all requested keys, not only the Excel ones, and runs after the path changes.
		// It cannot be cancelled from here.
		_dataRequestService.Fetch(keys, CancellationToken.None);
	}
}
