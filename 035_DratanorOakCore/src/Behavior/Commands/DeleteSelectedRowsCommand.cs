/*
 * Deletes the rows selected in a table object, together with the data rows that no surviving row
 * still displays. Execute takes the table's selection from the selection pipeline's last result
 * and its data service from the project query service. It returns early when either is absent or
 * no row is selected. It then runs, in order, a data-row deletion on the service, a selection move
 * toward the remaining rows, and the updated table structure.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class DeleteSelectedRowsCommand
	{
		public DeleteSelectedRowsCommand(PageObjectKey tableObjectKey)
		{
			TableObjectKey = tableObjectKey;
		}

		public PageObjectKey TableObjectKey { get; }
	}

	public sealed class DeleteSelectedRowsCommandHandler : ICommandHandler<DeleteSelectedRowsCommand, ICommandContext>
	{
		private readonly IProjectQueryService _projectQuery;
		private readonly ISelectionPipeline _selectionPipeline;

		public DeleteSelectedRowsCommandHandler(IProjectQueryService projectQuery, ISelectionPipeline selectionPipeline)
		{
			_projectQuery = projectQuery ?? throw new ArgumentNullException(nameof(projectQuery));
			_selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
		}

		/// <summary>
		/// Returns the data rows safe to delete: a data key is kept out unless every structure row
		/// mapped to it is selected. Example: rows mapped to keys X, Y, Y with X and the second Y
		/// selected give selected {X, Y} and unselected {Y}, so only X is returned.
		/// </summary>
		private static ImmutableArray<DataDimensionKey> GetDeletableDataDimensions(CellSelectionTable cellSelectionTable)
		{
			var infos = cellSelectionTable.CellTableResult.Structure.Rows
				.Select(x => (x.DataKey, cellSelectionTable.IsRowSelected(x.StructureKey)));

			var selectedKeys = infos.Where(x => x.Item2).Select(x => x.Item1).Distinct();
			var notSelectedKeys = infos.Where(x => x.Item2 == false).Select(x => x.Item1).Distinct();
			return selectedKeys.Except(notSelectedKeys).ToImmutableArray();
		}

		public void Execute(DeleteSelectedRowsCommand command, ICommandContext ctx)
		{
			var maybeTableObjectSlection = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(command.TableObjectKey);
			if (maybeTableObjectSlection.HasValue == false)
			{
				return;
			}
			var tableObjectSelection = maybeTableObjectSlection.Value;

			var cellSelectionTable = tableObjectSelection.SelectionTable;
			var selectedRows = cellSelectionTable.SelectedRowKeysSet;
			// An empty row selection leaves both the data and the table structure unchanged.
			if (selectedRows.Count == 0)
			{
				return;
			}

			var maybeDataService = _projectQuery
				.FindPageObjectResult<TableObjectResult>(command.TableObjectKey)
				.PipeMaybe(x => x.DataService);
			if (maybeDataService.HasValue == false)
			{
				return;
			}

			var deletableDimensions = GetDeletableDataDimensions(cellSelectionTable);
			// When every selected row shares its data key with an unselected row, no data is
			// deleted, but the structure rows are still removed afterwards.
			if (deletableDimensions.Length > 0)
			{
				var deleteDataRows = new DeleteDataDimensionsProcess(deletableDimensions, DimensionDirection.Row);
				var changeDataService = new ChangeDataServiceProcess(maybeDataService.Value.Key, deleteDataRows);
				ctx.Run(changeDataService);
			}

			var oldStructure = tableObjectSelection.TableObjectResult.Structure;
			var structure = tableObjectSelection.TableObjectResult.Structure.DeleteRows(selectedRows);

			// The selection after removal is worked out from the old and new structures together
			// with the removed row keys.
			var nextSelections = SelectionTransition.FromDimensionRemoval(structure, oldStructure, selectedRows, DimensionDirection.Row);
			var nextSelectionProcess = SelectionTransition.CreateSelectOnlyDimensionsProcess(command.TableObjectKey, nextSelections, DimensionDirection.Row);
			ctx.Run(nextSelectionProcess);

			var setTableStructure = new SetTableStructureProcess(command.TableObjectKey, structure);
			ctx.Run(setTableStructure);
		}
	}
}
