/*
 * Unhides a given set of rows or columns in a table object. The handler reads the table's current
 * structure snapshot through the result inspector and derives a new structure with those
 * dimensions unhidden. It computes the selection to apply afterwards, then runs two processes on
 * the context: first the selection change, then the structure replacement. An empty dimension set
 * returns before any lookup or process.
 */
namespace Dratanor.Oak.Core.Commands
{
	using System;
	using System.Collections.Immutable;
	using Dratanor.Analytics;
	using Dratanor.Foundation;
	using Dratanor.Oak.Core.Behavior;
	using Dratanor.Oak.Core.Behavior.Processes;
	using Dratanor.Oak.Core.DocumentModel;
	using Dratanor.Oak.Core.Processes;
	using Dratanor.Oak.Core.SelectionSystem;
	using Dratanor.Oak.Core.Selections.Services;
	using Dratanor.Oak.Core.Tables;
	using Dratanor.WebApi.Models;

	public sealed class UnhideDimensionsCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnhideDimensionsCommand"/> class.
		/// </summary>
		public UnhideDimensionsCommand(PageObjectKey tableObjectKey, DimensionDirection direction, ImmutableHashSet<StructureDimensionKey> dimensions)
		{
			this.TableObjectKey = tableObjectKey;
			this.Direction = direction;
			this.Dimensions = dimensions;
		}

		/// <summary>
		/// Gets the keys of the dimensions to unhide.
		/// </summary>
		public ImmutableHashSet<StructureDimensionKey> Dimensions { get; }

		/// <summary>
		/// Gets the table's dimension direction (row or column).
		/// </summary>
		public DimensionDirection Direction { get; }

		/// <summary>
		/// Gets the table's key.
		/// </summary>
		public PageObjectKey TableObjectKey { get; }
	}

	[VisualizeProgress]
	[TrackMetric("5ef5004e-1bff-498c-ab20-e83731c143d9")]
	[RequiredLicenseCapability(LicenseCapability.Restructure)]
	[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<UnhideDimensionsCommand, ICommandContext>), false, "CommandHandlers")]
	public sealed class UnhideDimensionsCommandHandler : ICommandHandler<UnhideDimensionsCommand, ICommandContext>
	{
		private readonly IResultInspector _resultInspector;

		/// <exception cref="ArgumentNullException">
		/// Thrown if any required reference fields are null.
		/// </exception>
		public UnhideDimensionsCommandHandler(IResultInspector resultInspector)
		{
			// The inspector is the handler's only source of the table's current structure, so a
			// missing one fails at construction rather than on first execute.
			_resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
		}

		private static Structure CalculateNewStructure(Structure.Snapshot snapshot, ImmutableHashSet<StructureDimensionKey> selectedDimensions, DimensionDirection direction)
		{
			// Only Column and Row are mapped; any other value, such as an undefined enum value
			// cast from an integer, throws NotSupportedException.
			return direction switch
			{
				DimensionDirection.Column => snapshot.UnhideColumns(selectedDimensions),
				DimensionDirection.Row => snapshot.UnhideRows(selectedDimensions),
				_ => throw new NotSupportedException($"Unsupported direction: {direction}")
			};
		}

		/// <exception cref="InvalidOperationException">
		/// Thrown if the command can't determine current state of the table.
		/// </exception>
		public void Execute(UnhideDimensionsCommand command, ICommandContext ctx)
		{
			ImmutableHashSet<StructureDimensionKey> selectedDimensions = command.Dimensions;

			// Returning here also skips the result lookup, so an empty request never throws, even
			// for a table that has no result.
			if (selectedDimensions.Count == 0)
			{
				return;
			}

			TableObjectResult? tableResult = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
			if (tableResult == null)
			{
				throw new InvalidOperationException("Could not find result for PageObjectKey");
			}

			Structure.Snapshot tableStructure = tableResult.Structure;
			Structure newStructure = CalculateNewStructure(tableStructure, selectedDimensions, command.Direction);
			// The selection is derived from both the new structure and the old snapshot plus the
			// unhidden keys, so the old snapshot is still needed at this point.
			ImmutableArray<DimensionSelection> newSelection = SelectionTransition.FromDimensionRemoval(newStructure, tableStructure, selectedDimensions, command.Direction);
			ISelectionProcess setSelection = SelectionTransition.CreateSelectOnlyDimensionsProcess(command.TableObjectKey, newSelection, command.Direction);
			// The selection process runs before the structure process; both use the same context
			// in this order.
			ctx.Run(setSelection);
			ctx.Run(new SetTableStructureProcess(command.TableObjectKey, newStructure));
		}
	}
}
