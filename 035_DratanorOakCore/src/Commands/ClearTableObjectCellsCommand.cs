/*
 * Empties the text of the selected cells in one table object but keeps each cell's interior style,
 * then removes static graphics on those cells. Execute reads the selection pipeline's last result
 * to find the table's selection and copies the table's data into a TableObjectTabular. It blanks
 * each selected cell that the data can index and stores the data through a tabular process without
 * recalculation. A second process runs only when removing graphics changes the graphics
 * customization.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to clear the selected cells in a table object (TableObject).
/// This command will clear the text content of the selected cells within a table object.
/// </summary>
[VisualizeProgress]
[TrackMetric("6594600A-70DC-4BFE-A9FD-71EB15967CC5")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ClearTableObjectCellsCommand, ICommandContext>))]
[RequiredSelectedPageObjectQuantity(Evaluators.Quantifier.Equal, 1)]
[HasValidLicense]
public sealed class ClearTableObjectCellsCommandHandler : ICommandHandler<ClearTableObjectCellsCommand, ICommandContext>
{
	private ISelectionPipeline _selectionPipeline;
	private IDataBroker _dataBroker;

	public ClearTableObjectCellsCommandHandler(ISelectionPipeline SelectionPipeline, IDataBroker DataBroker)
	{
		_selectionPipeline = SelectionPipeline;
		_dataBroker = DataBroker;
	}

	/// <summary>
	/// Keys that TryGetIndex cannot resolve are skipped without error. SetCell's result is
	/// reassigned to data on each pass, so the returned value holds every change. An empty set
	/// returns the input as given.
	/// </summary>
	private static TableObjectTabular ClearCells(TableObjectTabular data, ImmutableHashSet<CellStructureKey> cells)
	{
		foreach (var key in cells)
		{
			if (data.TryGetIndex(key, out var index))
			{
				ContentCell cell = data.GetCell(index.rowStructureList, index.columnStructureList);
				cell = new ContentCell(Text.Empty, cell.InteriorStyle); // Keep the interior style, clear content
				data = data.SetCell(index.rowStructureList, index.columnStructureList, cell);
			}
		}
		return data;
	}

	public void Execute(ClearTableObjectCellsCommand command, ICommandContext ctx)
	{
		if (command == null)
		{
			throw new ArgumentNullException(nameof(command));
		}
		if (ctx == null)
		{
			throw new ArgumentNullException(nameof(ctx));
		}

		// The selection result carries both the selected cell keys and the TableObjectResult that
		// the data, sheets and style are read from.
		var finder = _selectionPipeline.LastResult;
		var tableResult = finder.FindPageObjectResult<TableObjectSelectionResult>(command.TableObjectKey);
		if (tableResult == null)
		{
			return;
		}

		// Get selected cell keys from the selection result
		var selectedCellKeys = tableResult.SelectionTable.SelectedCellKeys;

		// An empty selection returns before any process runs, so neither the data nor the graphics
		// are touched.
		if (selectedCellKeys.Count == 0)
		{
			return;
		}

		// Load current tabular data, converting to mutable format
		TableObjectTabular mutableData = new TableObjectTabular(tableResult.TableObjectResult);

		// Clear selected cells in the mutable data
		TableObjectTabular clearedData = ClearCells(mutableData, selectedCellKeys);

		// The sheets come from the table's own data service and are passed with the cleared data.
		// The null argument means no separate uncleared tabular is supplied, unlike the
		// exclude-clearing command.
		var sheets = tableResult.TableObjectResult.DataService.Data.ToExternalSheets();

		// Update through process
		var process = new ChangePageObjectProcess<TableObject>
		(
			command.TableObjectKey,
			new Processes.TabularProcesses.SetTableTabularProcess
			(
				_dataBroker,
				clearedData,
				sheets,
				null,
				ShouldRecalculate: false
			)
		);

		ctx.Run(process);

		var oldGraphicsCustomization = tableResult.TableObjectResult.TableObject.Style.Graphics;
		// An empty graphics customization is skipped outright. Otherwise Equals compares the
		// result of RemoveGraphics with the old value. For example, if none of the selected cells
		// had graphics, the two are equal and no second process runs.
		if (!oldGraphicsCustomization.IsEmpty)
		{
			var newGraphicsCustomization = oldGraphicsCustomization.RemoveGraphics(selectedCellKeys);
			if (!newGraphicsCustomization.Equals(oldGraphicsCustomization))
			{
				var setStaticGraphicsProcess = new SetTableObjectStaticGraphicsProcess(newGraphicsCustomization);
				ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, setStaticGraphicsProcess));
			}
		}
	}
}

/// <summary>
/// Only the table key is carried; the cells to clear come from the current selection at run time.
/// </summary>
public sealed record ClearTableObjectCellsCommand(PageObjectKey TableObjectKey);
