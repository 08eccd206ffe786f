/*
 * Removes rows or columns from a table page object, from both its structure and its backing data
 * service. Execute finds the table result for the page object and returns silently if there is
 * none. DeleteDimensions maps the requested structure keys to data keys and deletes only the data
 * keys that no remaining dimension still uses. It then replaces the table structure with one
 * lacking the requested dimensions. The data change runs first, and it is skipped when every
 * targeted data key is still in use.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Immutable request naming the structure dimensions to remove, the table page object that holds
/// them, and whether they are rows or columns.
/// </summary>
public sealed class DeleteDimensionsCommand
{
	public DeleteDimensionsCommand(
		ImmutableArray<StructureDimensionKey> keys,
		PageObjectKey pageObjectKey,
		DimensionDirection direction
	)
	{
		Keys = keys;
		PageObjectKey = pageObjectKey;
		Direction = direction;
	}

	public DimensionDirection Direction { get; }
	public ImmutableArray<StructureDimensionKey> Keys { get; }
	public PageObjectKey PageObjectKey { get; }
}

[VisualizeProgress]
[TrackMetric("87c44610-c542-4fdb-b2c6-bc92737adafa")]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[AutoRegister(
	LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteDimensionsCommand, ICommandContext>)
)]
public sealed class DeleteDimensionsCommandHandler : ICommandHandler<DeleteDimensionsCommand, ICommandContext>
{
	private readonly IDataBroker _dataBroker;
	private readonly IResultInspector _resultInspector;

	public DeleteDimensionsCommandHandler(IResultInspector resultInspector, IDataBroker dataBroker)
	{
		_resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
		_dataBroker = dataBroker;
	}
	
	/// <summary>
	/// Builds the structure-key to data-key map for every row or column of the snapshot. The values
	/// are treated as possibly shared, which is why DeleteDimensions protects kept data keys. A
	/// direction other than Row or Column throws.
	/// </summary>
	private static ImmutableDictionary<StructureDimensionKey, DataDimensionKey> DataKeys(
		Structure.Snapshot snapshot, DimensionDirection direction
	) =>
		direction switch
		{
			DimensionDirection.Row =>
				snapshot.AllRows.ToImmutableDictionary(x => x.StructureKey, x => x.DataKey),
			DimensionDirection.Column =>
				snapshot.AllColumns.ToImmutableDictionary(x => x.StructureKey, x => x.DataKey),
			_ => throw new NotSupportedException()
		};

	private static void DeleteDimensions(
		ImmutableArray<StructureDimensionKey> keys, TableObjectResult result,
		DimensionDirection direction, ICommandContext ctx, IDataBroker dataBroker
	)
	{
		var dataKeys = DataKeys(result.Structure, direction);
		// RemoveRange leaves only the dimensions that survive. Requested keys absent from the map
		// are ignored here, but the lookup below throws on them.
		var keptDataKeys = dataKeys.RemoveRange(keys);
		// These are data keys still referenced by surviving dimensions, so they must stay in the
		// data service.
		var protectedDataKeys = keptDataKeys.Values.ToImmutableHashSet();

		// Example: A→d1, B→d1, C→d2, deleting A and C. Kept is {B→d1}, protected is {d1}, so only
		// d2 is deleted. Duplicate requested keys produce duplicate entries.
		var deleteDataKeys = keys
			.Select(x => dataKeys[x])
			.Where(x => !protectedDataKeys.Contains(x))
			.ToImmutableArray();
		
		// If every targeted data key is shared, the data service is left untouched.
		if (deleteDataKeys.Length > 0)
		{
			var deleteProcess = new DeleteDataDimensionsProcess(deleteDataKeys, direction);
			var changeProcess = new ChangeDataServiceProcess(result.DataService.Key, deleteProcess);
			
			ctx.Run(changeProcess);
		}

		// The structure is always updated, even when no data was deleted.
		var newTableStructure =
			DeleteStructureDimensions(result.Structure, direction, keys.ToImmutableHashSet());
		
		ctx.Run(new SetTableStructureProcess(result.PageObject.Key, newTableStructure));
	}

	private static Structure DeleteStructureDimensions(
		Structure.Snapshot snapshot, DimensionDirection direction, ImmutableHashSet<StructureDimensionKey> keys
	) =>
		direction switch
		{
			DimensionDirection.Row => snapshot.DeleteRows(keys),
			DimensionDirection.Column => snapshot.DeleteColumns(keys),
			_ => throw new NotSupportedException()
		};

	public void Execute(DeleteDimensionsCommand command, ICommandContext ctx)
	{
		var result = _resultInspector.FindPageObjectResult<TableObjectResult>(command.PageObjectKey);
		
		// A missing page object, or one that is not a table, makes the command a silent no-op.
		if (result == null)
			return;
		
		DeleteDimensions(command.Keys, result, command.Direction, ctx, _dataBroker);
	}
}
