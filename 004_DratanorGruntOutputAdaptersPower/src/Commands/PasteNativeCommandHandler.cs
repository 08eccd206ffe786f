/*
 * Pastes clipboard content onto the active slide using the host's native paste. The document
 * window, checked for null at construction, is the only state the handler keeps.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{

	[VisualizeProgress]
    [TrackMetric("89be3b39-5af8-4954-bd25-57de53947f88")]
	public sealed class PasteNativeCommandHandler : ICommandHandler<PasteNativeCommand, ICommandContext>
	{
		private readonly IDocumentWindow _documentWindow;

		public PasteNativeCommandHandler(IDocumentWindow documentWindow)
		{
			_documentWindow = documentWindow ?? throw new ArgumentNullException(
				nameof(documentWindow));
		}

		public void Execute(PasteNativeCommand command, ICommandContext ctx)
		{
			// With no active slide, the null-conditional call skips the paste and the command
			// finishes without error.
			_documentWindow.ActiveSlide?.Paste();
		}
	}
}
