/*
 * Deletes several page objects by wrapping each key in a single-object delete command. Each
 * command goes to the injected handler in enumeration order, all on one shared context. A null
 * handler is rejected in the constructor.
 */
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeletePageObjectsHistoryCommandHandler : IHistoryCommandHandler<DeletePageObjectsHistoryCommand>
	{
		private readonly IHistoryCommandHandler<DeletePageObjectHistoryCommand> _deleteHandler;

		public DeletePageObjectsHistoryCommandHandler(IHistoryCommandHandler<DeletePageObjectHistoryCommand> deleteHandler)
		{
			_deleteHandler = deleteHandler ?? throw new ArgumentNullException(nameof(deleteHandler));
		}

		public void Execute(DeletePageObjectsHistoryCommand command, IHistoryCommandContext ctx)
		{
			// A lazy sequence is evaluated here, at execution time, not when the command was
			// built.
			foreach (var pageObject in command.PageObjects)
			{
				var c = new DeletePageObjectHistoryCommand(pageObject);
				_deleteHandler.Execute(c, ctx);
			}
		}
	}
}
