/*
 * Bakes the presentation shown in the document window by passing it to the baking oven, together
 * with a progress recording that is opened just for that one call.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class BakePresentationCommandHandler : ICommandHandler<BakePresentationCommand, ICommandContext>
	{
		public BakePresentationCommandHandler(IDocumentWindow documentWindow, IProgressRecorder progressRecorder, IBakingOven bakingOven)
		{
			_documentWindow = documentWindow;
			_progressRecorder = progressRecorder;
			_bakingOven = bakingOven;
		}

		public void Execute(BakePresentationCommand command, ICommandContext commandContext)
		{
			IPresentation presentation = _documentWindow.Presentation;
			// The using block disposes the recording whether BakePresentation returns or throws.
			using (IProgressRecording progressRecording = _progressRecorder.Record())
				_bakingOven.BakePresentation(presentation, progressRecording);
		}

		private readonly IBakingOven _bakingOven;
		private readonly IDocumentWindow _documentWindow;
		private readonly IProgressRecorder _progressRecorder;
	}
}
