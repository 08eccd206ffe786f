/*
 * Wraps another paste service and adds one case. When the active window holds a multiple-shape
 * selection and the clipboard yields an Excel address, it pastes into those shapes through a
 * history-backed command. Every other paste goes to the inner service. CanPaste, Content,
 * ClipboardService and CanPasteChanged all come from the inner service. The factory builds the
 * inner service first and then places this wrapper in front of it.
 */
using System;
using Dratanor.Oak.Core.IO;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Events;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public class ShapeAwarePasteService : IPasteService
	{
		private readonly IApplication _application;
		private readonly IPasteService _innerPasteService;
		private readonly IClipboardService _clipboard;
		private readonly DocumentUtilityHub _documentUtilities;

		public ShapeAwarePasteService( IApplication application, DocumentUtilityHub documentUtilities,
			IPasteService innerPasteService )
		{
			_application = application ?? throw new ArgumentNullException( nameof( application ) );
			_documentUtilities = documentUtilities ?? throw new ArgumentNullException( nameof( documentUtilities ) );
			_innerPasteService = innerPasteService ?? throw new ArgumentNullException( nameof( innerPasteService ) );

			// The Excel address lookup uses the utility hub's clipboard, not the inner service's
			// ClipboardService property.
			_clipboard = _documentUtilities.ClipboardService;
		}

		public bool CanPaste => _innerPasteService.CanPaste;

		public IClipboardService ClipboardService => _innerPasteService.ClipboardService;

		public ClipboardContent Content => _innerPasteService.Content;

		public IEvent<IPasteService, EventArgs> CanPasteChanged => _innerPasteService.CanPasteChanged;

		/// <summary>
		/// A new command is built on each paste. It is bound to the document window that is active
		/// at call time and is handed the hub's history processor through
		/// HistoryBakedCommandHandler.
		/// </summary>
		private ICommandHandler GetPasteIntoShapesCommand( ExcelAddress excelAddress )
		{
			var handler = new Behavior.PasteIntoShapesHistoryCommandHandler();
			return new HistoryBakedCommandHandler<Behavior.PasteIntoShapesCommand>(
				new Behavior.PasteIntoShapesCommand(
					excelAddress,
					_application.ActiveWindow.DocumentWindow,
					_documentUtilities ),
				handler,
				_documentUtilities.HistoryProcessor );
		}

		/// <summary>
		/// Returns true for a single-shape or a multiple-shape selection; any other selection type
		/// gives false.
		/// </summary>
		private bool OneOrMoreShapesSelected( IDocumentWindow documentWindow )
		{
			var selection = documentWindow.Selection;
			return selection is ISingleShapeSelection || selection is IMultipleShapesSelection;
		}

		private bool TwoOrMoreShapesSelected( IDocumentWindow documentWindow )
		{
			return documentWindow.Selection is IMultipleShapesSelection;
		}

		public void Paste( out bool cancelDefault )
		{
			// Because && short-circuits, the clipboard is only queried after a multiple-shape
			// selection is confirmed. For example, a single selected shape with an Excel range on
			// the clipboard falls through to the inner service.
			if ( TwoOrMoreShapesSelected( _application.ActiveWindow.DocumentWindow ) &&
				 _clipboard.TryGetExcelAddress( out var excelAddress ) )
			{
				GetPasteIntoShapesCommand( excelAddress ).Execute();
				cancelDefault = true;
			}
			else
			{
				// On this branch the inner service alone decides cancelDefault.
				_innerPasteService.Paste( out cancelDefault );
			}
		}
	}

	public sealed class ShapeAwarePasteServiceFactory : IPasteServiceFactory
	{
		private readonly IApplication _application;
		private readonly IPasteServiceFactory _pasteService;

		public ShapeAwarePasteServiceFactory( IPasteServiceFactory pasteService, IApplication application )
		{
			_pasteService = pasteService ?? throw new ArgumentNullException( nameof( pasteService ) );
			_application = application ?? throw new ArgumentNullException( nameof( application ) );
		}

		/// <summary>
		/// Each call wraps whatever the decorated factory creates, and every wrapper shares the
		/// application given to this factory.
		/// </summary>
		public IPasteService Create( IUIManager uiManager, DocumentUtilityHub documentUtilities,
			DocumentInteractionHub documentInteractionHub )
		{
			var pasteService = _pasteService.Create( uiManager, documentUtilities, documentInteractionHub );

			return new ShapeAwarePasteService( _application, documentUtilities, pasteService );
		}
	}
}
