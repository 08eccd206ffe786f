/*
 * Selects a whole table object by its page object key. The handler wraps a single
 * TableObjectSelection in a PageSelection and pushes it to the selection pipeline.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Commands;

public sealed class SelectTableObjectCommand(PageObjectKey pageObjectKey)
{
	public PageObjectKey PageObjectKey { get; } = pageObjectKey;
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SelectTableObjectCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SelectTableObjectCommandHandler(
	ISelectionPipeline selectionPipeline)
	: ICommandHandler<SelectTableObjectCommand, ICommandContext>
{
	/// <summary>
	/// A null pipeline fails when the handler is constructed rather than later, when Execute runs.
	/// </summary>
	private readonly ISelectionPipeline _selectionPipeline = selectionPipeline
		?? throw new ArgumentNullException(nameof(selectionPipeline));

	public void Execute(SelectTableObjectCommand command, ICommandContext commandContext)
	{
		// Unlike the Gantt handlers, this never reads LastResult, so the current selection has no
		// effect on what is pushed.
		var selection = new PageSelection([TableObjectSelection.Create(command.PageObjectKey)]);
		_selectionPipeline.Push(selection);
	}
}
