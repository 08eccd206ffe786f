using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Takes the figures out of a project (the debug ribbon's "Sanitize project"), so that it can be
/// passed on: every number cell of every data service is scaled by a random factor between 0.5 and
/// 1.5 drawn from a generator of the given seed, keeping its sign, format and style; text and empty
/// cells stay. A data service that holds no numbers stays as it is.
/// </summary>
public sealed class SanitizeProjectProcess(int seed) : IProcess<Project, Project>
{
	private readonly int _seed = seed;

	private static IDataService Sanitize(IDataService dataService, Random random)
	{
		if (dataService.Data is not (IReadableData readable and IWritableData))
		{
			return dataService;
		}

		IWritableData data = (IWritableData)readable;
		bool changed = false;

		foreach (DataDimensionDefinition column in readable.Columns)
		{
			foreach (DataDimensionDefinition row in readable.Rows)
			{
				CellDataKey key = new(column.Key, row.Key);
				ContentCell cell = readable.GetCell(key);

				if (!cell.Content.IsSingleInline<NumberRun>(out var run))
				{
					continue;
				}

				Number number = new(run.Number.Value * (0.5 + random.NextDouble()), run.Number.CompositeFormat);
				data = data.SetCell(key, cell.WithContent(Text.FromInline(run with { Number = number })));
				changed = true;
			}
		}

		return changed ? new InjectNewDataIntoDataServiceProcess(data).Resolve(dataService) : dataService;
	}

	public Project Resolve(Project project)
	{
		Random random = new(_seed);
		return ProjectVisitorModule.VisitDataService(project, dataService => Sanitize(dataService, random));
	}
}
