/*
 * Turns a paste request into action: the command carries a UI manager and document window, and
 * each Execute asks the injected factory for a new PasteService for them. It then pastes and
 * throws InvalidOperationException when the service reports it could not paste.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
	using Dratanor.Oak.Core.Behavior;
	using Dratanor.PowerPoint.Augmentation;

	public sealed class PasteFromClipboardCommand
	{
		public PasteFromClipboardCommand(Oak.Core.IUIManager uiManager, IDocumentWindow documentWindow)
		{
			UiManager = uiManager;
			DocumentWindow = documentWindow;
		}

		public IDocumentWindow DocumentWindow { get; }

		public Oak.Core.IUIManager UiManager { get; }
	}

	public sealed class PasteFromClipboardCommandHandler : ICommandHandler<PasteFromClipboardCommand>
	{
		private readonly IPasteServiceFactory _pasteServiceFactory;

		public PasteFromClipboardCommandHandler(IPasteServiceFactory pasteServiceFactory)
		{
			// A null factory fails here at construction, so Execute needs no null check.
			_pasteServiceFactory = pasteServiceFactory ?? throw new System.ArgumentNullException(nameof(pasteServiceFactory));
		}

		public void Execute(PasteFromClipboardCommand command)
		{
			PasteService pasteService = _pasteServiceFactory.Create(uiManager: command.UiManager, documentWindow: command.DocumentWindow);
			pasteService.Paste(out bool canPaste);
			// A false canPaste becomes an exception, so run this only when pasting is possible.
			if (!canPaste)
				throw new System.InvalidOperationException("Should not happen");
		}
	}
}
