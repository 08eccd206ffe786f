/*
 * Deletes one page object in two steps on the same context. DeletePageObjectProcess runs first,
 * then DeselectPageObjectProcess runs for the same key. A null command or context throws
 * ArgumentNullException before either step runs.
 */
using System;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeletePageObjectHistoryCommandHandler : IHistoryCommandHandler<DeletePageObjectHistoryCommand>
	{
		private void RemovePageObjectTransition(PageObjectKey pageObject, IHistoryCommandContext ctx)
		{
			ctx.Run(new DeletePageObjectProcess(pageObject));
		}

		/// <summary>
		/// Despite its name, this step deselects the key rather than selecting anything.
		/// </summary>
		private void SelectPageObjectTransition(DeletePageObjectHistoryCommand command, IHistoryCommandContext ctx)
		{
			PageObjectKey pageObjectKey = command.PageObjectKey;

			ctx.Run(new DeselectPageObjectProcess(pageObjectKey));
		}

		public void Execute(DeletePageObjectHistoryCommand command, IHistoryCommandContext ctx)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			if (ctx == null)
			{
				throw new ArgumentNullException(nameof(ctx));
			}

			PageObjectKey pageObjectKey = command.PageObjectKey;

			RemovePageObjectTransition(pageObjectKey, ctx);

			SelectPageObjectTransition(command, ctx);
		}
	}
}
