/*
 * Tracks what kind of data the clipboard holds and turns a paste request into an executed command.
 * The constructor subscribes to the clipboard's change event, and each change re-classifies the
 * content as Excel, Grunt or none; CanPasteChanged is raised only when that class differs from the
 * cached one. Paste queries the clipboard afresh. An Excel address becomes a table-creation
 * command, and Grunt data becomes a page object duplication or a modifier addition, depending on
 * its runtime type. Each command is paired with its handler in a BakedCommandHandler and executed
 * immediately.
 */
using Dratanor.Data.Primitives.Excel;
using Dratanor.Events;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.Services
{
	public sealed class PasteService : IPasteService
	{
		/// <summary>
		/// Static, so these history handlers are shared by every PasteService instance.
		/// </summary>
		static readonly InsertDuplicatedPageObjectHistoryCommandHandler s_insertDuplicatedPageObjectHistoryCommandHandler = new InsertDuplicatedPageObjectHistoryCommandHandler();
		static readonly InsertPageObjectWithDataServiceHistoryCommandHandler s_insertPageObjectHistoryCommandHandler = new InsertPageObjectWithDataServiceHistoryCommandHandler();

		readonly IClipboardService _clipboard;
		readonly DocumentInteractionHub _documentInteractionHub;
		readonly DocumentUtilityHub _documentUtilities;
		readonly IUIManager _uiManager;

		EventSource<PasteService, EventArgs> _canPasteChanged;
		ClipboardContent _clipboardContent;
		EventListener _listener;

		public PasteService(IUIManager uiManager,
												DocumentUtilityHub documentUtilities,
												DocumentInteractionHub documentInteractionHub)
		{
			_uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
			_documentUtilities = documentUtilities ?? throw new ArgumentNullException(nameof(documentUtilities));
			_documentInteractionHub = documentInteractionHub ?? throw new ArgumentNullException(nameof(documentInteractionHub));

			_clipboard = _documentUtilities.ClipboardService;

			// SubscribeWeak routes clipboard changes to OnClipboardChanged, which re-runs
			// CheckClipboard.
			_listener.SubscribeWeak<IClipboardService, EventArgs>(_clipboard.ClipboardChanged, OnClipboardChanged);

			// Initial check, so Content and CanPaste reflect the clipboard from construction
			// onward. This raises CanPasteChanged if the result differs from the field's default
			// value.
			CheckClipboard();
		}

		public bool CanPaste
		{
			// Any content other than Excel or Grunt makes this false.
			get { return _clipboardContent == ClipboardContent.Excel || _clipboardContent == ClipboardContent.Grunt; }
		}

		public IClipboardService ClipboardService { get { return _clipboard; } }

		public ClipboardContent Content
		{
			get { return _clipboardContent; }
		}

		public IEvent<IPasteService, EventArgs> CanPasteChanged
		{
			get { return _canPasteChanged.Get(); }
		}

		void CheckClipboard()
		{
			var content = CheckPasteState();
			// Skipping unchanged results keeps repeated clipboard notifications from raising
			// CanPasteChanged again.
			if (_clipboardContent == content)
				return;

			_clipboardContent = content;
			OnCanPasteChanged();
		}

		ClipboardContent CheckPasteState()
		{
			// Excel is tested first, so a clipboard reporting both Excel and Grunt data is
			// classified as Excel.
			if (_clipboard.HasExcelData())
				return ClipboardContent.Excel;
			if (_clipboard.HasGruntData())
				return ClipboardContent.Grunt;

			return ClipboardContent.None;
		}

		ICommandHandler GetPasteGruntClipboardDataCommand(IGruntClipboardData clipboardData)
		{
			if (clipboardData is PageObjectClipboardData pageObjectClipboardData)
				return GetPasteNormalCommand(pageObjectClipboardData);

			if (clipboardData is ModifiersClipboardData modifiersClipboardData)
				return GetPasteModifiersCommand(modifiersClipboardData);

			// Any IGruntClipboardData that is neither page object nor modifier data throws
			// NotSupportedException.
			throw new NotSupportedException("Unknown clipboard data type");
		}

		ICommandHandler GetPasteModifiersCommand(ModifiersClipboardData modifiersClipboardData)
		{
			// Unlike the page object handlers, this history handler is created anew for every
			// paste.
			var pasteModifiersCommandHandlerBase = new AddModifiersHistoryCommandHandler();
			var modifiers = modifiersClipboardData.Modifiers;

			var pasteModifiersCommand = new AddModifiersToSelectedPageObjectCommand(_uiManager, modifiers);
			var innerCommand = new AddModifiersToSelectedPageObjectCommandHandler(_documentUtilities.HistoryProcessor, pasteModifiersCommandHandlerBase);

			// Pairing the command with its handler lets callers run it with a bare Execute().
			return new BakedCommandHandler<AddModifiersToSelectedPageObjectCommand>(pasteModifiersCommand, innerCommand);
		}
		ICommandHandler GetPasteNormalCommand(PageObjectClipboardData pageObjectClipboardData)
		{
			var pageObject = pageObjectClipboardData.PageObject;
			var dataService = pageObjectClipboardData.DataService;
			var colorSchemes = pageObjectClipboardData.ColorSchemes;

			var historyHandler = s_insertDuplicatedPageObjectHistoryCommandHandler;
			// The data service is linked (DataServiceLinkOptions.Link) with its embed state left
			// Undefined.
			var createCommand = new DuplicatePageObjectCommand(_uiManager, _documentUtilities, _documentInteractionHub,
				pageObject, dataService, colorSchemes, DataServiceEmbedState.Undefined, DataServiceLinkOptions.Link);

			var commandHandler = new DuplicatePageObjectCommandHandler(historyHandler);

			return new BakedCommandHandler<DuplicatePageObjectCommand>(createCommand, commandHandler);
		}
		ICommandHandler GetPasteNormalExcelCommand(ExcelAddress excelAddress)
		{
			var historyHandler = s_insertPageObjectHistoryCommandHandler;
			var createCommand = new CreateTableFromExcelAddressCommand(_uiManager, _documentUtilities, excelAddress, DataServiceEmbedState.Undefined);
			var commandHandler = new CreateTableFromExcelAddressCommandHandler(historyHandler);

			return new BakedCommandHandler<CreateTableFromExcelAddressCommand>(createCommand, commandHandler);
		}

		void OnCanPasteChanged()
		{
			_canPasteChanged.Raise(this, EventArgs.Empty);
		}

		void OnClipboardChanged(IClipboardService sender, EventArgs args)
		{
			CheckClipboard();
		}

		public void Paste(out bool cancelDefault)
		{
			// An Excel address wins over Grunt data here as well. cancelDefault is true only when
			// a command ran, and false lets the caller perform its default paste.
			if (_clipboard.TryGetExcelAddress(out var excelAddress))
			{
				GetPasteNormalExcelCommand(excelAddress).Execute();
				cancelDefault = true;
			}
			else if(_clipboard.TryGetGruntData(out var gruntClipboardData))
			{
				GetPasteGruntClipboardDataCommand(gruntClipboardData).Execute();
				cancelDefault = true;
			}
			else
				cancelDefault = false;
		}
	}
}
