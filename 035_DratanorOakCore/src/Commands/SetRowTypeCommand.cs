/*
 * Changes the dimension type of the currently selected rows in a table page object. The handler
 * reads the selection pipeline's last result for that page object and rewrites the table structure
 * so the selected rows take the new type. It then stores that structure with
 * SetTableStructureProcess. Only for tables of kind Normal does it then run
 * EnsureRowTypeModifierProcess on the page object, using the injected unique cloner.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
namespace Dratanor.Oak.Core.Commands;

public record SetRowTypeCommand(PageObjectKey PageObjectKey, DimensionType DimensionType);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetRowTypeCommand, ICommandContext>), false, "CommandHandlers", null)]
[VisualizeProgress]
[TrackMetric("fb718fff-b3a5-458c-b9ef-427285ef20f6")]
public sealed class SetRowTypeCommandHandler : ICommandHandler<SetRowTypeCommand, ICommandContext>
{
	public void Execute(SetRowTypeCommand command, ICommandContext ctx)
	{
		var pageObjectKey = command.PageObjectKey;
		var dimensionType = command.DimensionType;

		// The rows come from the last selection result, not from the command, so that selection
		// must already cover this table; when no table result is found for the key, the next line
		// throws.
		var tableObjectResult = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(pageObjectKey);
		if (tableObjectResult is null) throw new InvalidOperationException("Invalid selection for setting column type");

		var rowKeys = tableObjectResult.SelectionTable.SelectedRowKeysSet;
		var newStructure = tableObjectResult.TableObjectResult.Structure.ChangeRowsType(rowKeys, dimensionType);

		// The structure change runs before the kind check, so every table gets its rows retyped,
		// but only Normal tables reach the modifier step below.
		ctx.Run(new SetTableStructureProcess(pageObjectKey, newStructure));

		if (tableObjectResult.TableObjectResult.TableObject.Kind is not TableObjectKind.Normal)
		{
			return;
		}

		ctx.Run(new ChangePageObjectProcess<IModifiablePageObject>(
			pageObjectKey,
			new EnsureRowTypeModifierProcess(dimensionType, _uniqueCloner)));
	}

	/// <summary>
	/// Both dependencies are required, and a null for either throws ArgumentNullException.
	/// </summary>
	public SetRowTypeCommandHandler(
		IUniqueCloner<Modification.IModifier> uniqueCloner,
		ISelectionPipeline selectionPipeline)
	{
		_uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
		_selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
	}

	private readonly IUniqueCloner<Modification.IModifier> _uniqueCloner;
	private readonly ISelectionPipeline _selectionPipeline;
}
