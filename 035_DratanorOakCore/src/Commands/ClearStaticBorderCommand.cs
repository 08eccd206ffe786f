/*
 * Clears every static border edge around the cells picked by a customization target in one table
 * object. Execute reads the table's structure and current border customization, and BorderUtility
 * turns the target into the affected cells. For each cell, the west, north, east and south borders
 * are cleared together with the neighbour found on that side. The rebuilt customization is stored
 * through a process only when a different instance comes back from this loop.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed record ClearStaticBorderCommand(PageObjectKey TableObjectKey, IStaticCustomizationTarget CustomizationTarget);

[VisualizeProgress]
[TrackMetric("cdb26a77-4498-404f-936c-c357dafe9435")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ClearStaticBorderCommand, ICommandContext>))]
[RequiredSelectedPageObjectQuantity(Evaluators.Quantifier.Equal, 1)]
[HasValidLicense]
public sealed class ClearStaticBorderCommandHandler
	: ICommandHandler<ClearStaticBorderCommand, ICommandContext>
{
	private readonly IResultInspector _resultInspector;

	public ClearStaticBorderCommandHandler(IResultInspector resultInspector)
	{
		_resultInspector = resultInspector;
	}

	/// <summary>
	/// Each side is cleared with the neighbouring cell on that side, so an edge shared by two cells
	/// is cleared for both. If the cell has no index in the structure, the same instance is
	/// returned untouched; the caller reads that as "nothing changed".
	/// </summary>
	private static TableBorderCustomization CreateNewBorderCustomization(TableBorderCustomization current, CellStructureKey cell, Snapshot structure)
	{
		// Find cell index from structure
		var cellIndex = BorderUtility.FindCurrentIndex(cell, structure);
		if (cellIndex == null)
		{
			return current;
		}

		var transform = current.ToBuilder();
		var westCell = BorderUtility.FindWestCell(cell, cellIndex.Value, structure);
		transform.ClearWestBorder(cell, westCell);

		var northCell = BorderUtility.FindNorthCell(cell, cellIndex.Value, structure);
		transform.ClearNorthBorder(cell, northCell);

		var eastCell = BorderUtility.FindEastCell(cell, cellIndex.Value, structure);
		transform.ClearEastBorder(cell, eastCell);

		var southCell = BorderUtility.FindSouthCell(cell, cellIndex.Value, structure);
		transform.ClearSouthBorder(cell, southCell);

		return transform.Build();
	}

	private static TableBorderCustomization CreateNewBorderCustomization
	(
		TableBorderCustomization current,
		IEnumerable<ValueTuple<CellStructureKey, CellBorderEdges>> changedCells,
		Snapshot structure
	)
	{
		TableBorderCustomization newBorderCustomization = current;
		// Each result is fed into the next call, so changes build up over all cells. With no
		// changed cells, current itself is returned.
		foreach (var (cell, edge) in changedCells)
		{
			newBorderCustomization = CreateNewBorderCustomization(newBorderCustomization, cell, structure);
		}
		return newBorderCustomization;
	}

	public void Execute(ClearStaticBorderCommand command, ICommandContext ctx)
	{
		var tableResult = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
		if (tableResult == null)
		{
			return;
		}

		var structure = tableResult.Structure;
		// Determine the origin cell of each changed range
		var changedCells = BorderUtility.ProcessChangedCells
		(
			structure,
			command.CustomizationTarget,
			RangeBorderEdges.All
		);

		var oldBorderCustomization = tableResult.TableObject.Style.Border;

		// Apply the individual border changes to the existing struct
		var newBorderCustomization = CreateNewBorderCustomization(oldBorderCustomization, changedCells, structure);

		// Something went wrong, or nothing changed. Don't return an empty customization, return the one we got handed.
		if (ReferenceEquals(oldBorderCustomization, newBorderCustomization))
		{
			return;
		}

		var process = new SetTableObjectStaticBorderProcess(newBorderCustomization);

		// Apply the result to the TableObject
		ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
	}
}
