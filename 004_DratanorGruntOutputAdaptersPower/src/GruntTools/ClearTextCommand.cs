/*
 * Clears the text of every object selected in the document window when an empty ClearTextCommand
 * message arrives. The handler is matched to that message through
 * ICommandHandler<ClearTextCommand, ICommandContext>.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	internal sealed class ClearTextCommand
	{
		public ClearTextCommand()
		{

		}
	}

	[VisualizeProgress]
	[TrackMetric("e227377d-6ae3-408c-bec8-e33368b8c8ae")]
	internal sealed class ClearTextCommandHandler : ICommandHandler<ClearTextCommand, ICommandContext>
	{
		private readonly IDocumentWindow _documentWindow;

		public ClearTextCommandHandler(IDocumentWindow documentWindow)
		{
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
		}

		public void Execute(ClearTextCommand command, ICommandContext ctx)
		{
			var selection = _documentWindow.Selection.GetSelectedObjects();

			// An empty selection returns before EnsureHistoryStep, so nothing is recorded when
			// there is nothing to clear.
			if (!selection.Any())
			{
				return;
			}

			ctx.EnsureHistoryStep();

			foreach (var item in selection)
			{
				TextClearing.ClearText(item);
			}
		}
	}
}
