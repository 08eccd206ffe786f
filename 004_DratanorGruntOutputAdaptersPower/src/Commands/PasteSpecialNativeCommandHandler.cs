/*
 * Opens the host's Paste Special dialog by running its built-in control by name. First it flags
 * the next repurposed command for cancellation. Both dependencies are required at construction.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class PasteSpecialNativeCommandHandler : ICommandHandler<PasteSpecialNativeCommand, ICommandContext>
	{
		private readonly IApplication _application;
		private readonly IRepurposedCommandCancellation _repurposedCommandCancellation;

		public PasteSpecialNativeCommandHandler(IApplication application, IRepurposedCommandCancellation repurposedCommandCancellation)
		{
			_application = application ?? throw new ArgumentNullException(
				nameof(application));
			_repurposedCommandCancellation =
				repurposedCommandCancellation ?? throw new ArgumentNullException(
					nameof(repurposedCommandCancellation));
		}

		public void Execute(PasteSpecialNativeCommand command, ICommandContext commandContext)
		{
			// The cancellation flag is set before the command bars check. It is therefore set even
			// when no dialog can be opened.
			_repurposedCommandCancellation.SetCancelNext();
			// Without command bars the built-in control cannot be run, so the handler returns.
			if (_application.CommandBars == null) return;
			_application.CommandBars.ExecuteMso("PasteSpecialDialog");
		}
	}
}
