/*
 * Changes modifier visibility by running a visitor over the whole project. Each modifier core is
 * first visited by the base process. If the resulting key is in the command's set, the core is
 * replaced by its WithVisible result using the command's value; all other cores pass through
 * unchanged.
 */
using System;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ChangeModifierVisibilityHistoryCommandHandler : IHistoryCommandHandler<ChangeModifierVisibilityHistoryCommand>
	{
		public void Execute(ChangeModifierVisibilityHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new Process(command));
		}

		private sealed class Process : ProjectVisitorProcess
		{
			private readonly ChangeModifierVisibilityHistoryCommand _command;

			public Process(ChangeModifierVisibilityHistoryCommand command)
			{
				_command = command ?? throw new ArgumentNullException(nameof(command));
			}

			protected override ModifierCore VisitModifierCore(ModifierCore modifierCore)
			{
				// The key check reads from the base visitor's result, not from the incoming core.
				var r = base.VisitModifierCore(modifierCore);

				if (_command.ModifierKeys.Contains(r.Key))
				{
					r = r.WithVisible(_command.SetVisible);
				}

				return r;
			}
		}
	}
}
