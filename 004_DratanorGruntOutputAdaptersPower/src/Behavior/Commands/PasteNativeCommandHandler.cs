/*
 * Handles the paste-native command by running the host's built-in Paste Special dialog through its
 * command bars. Before running it, the handler sets the repurposed-command cancellation with
 * SetCancelNext.
 */
using System;
using Dratanor.Office;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
	public sealed class PasteNativeCommandHandler : ICommandHandler<PasteNativeCommand, Dratanor.Oak.Core.Behavior.ICommandContext>
	{
		private readonly Dratanor.PowerPoint.Augmentation.IApplication _application;

		private readonly IRepurposedCommandCancellation _repurposedCommandCancellation;

		public PasteNativeCommandHandler(Dratanor.PowerPoint.Augmentation.IApplication application, IRepurposedCommandCancellation repurposedCommandCancellation)
		{
			this._application = application ?? throw new ArgumentNullException("application");
			this._repurposedCommandCancellation = repurposedCommandCancellation ?? throw new ArgumentNullException("repurposedCommandCancellation");
		}

		public void Execute(PasteNativeCommand command, Dratanor.Oak.Core.Behavior.ICommandContext commandContext)
		{
			// This runs first so the cancellation state is already set when the built-in command
			// starts.
			this._repurposedCommandCancellation.SetCancelNext();
			// "PasteSpecialDialog" is an Office built-in control id run through ExecuteMso.
			this._application.CommandBars.ExecuteMso("PasteSpecialDialog");
		}
	}
}
