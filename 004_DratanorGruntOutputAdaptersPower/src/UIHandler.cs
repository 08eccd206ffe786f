using System;
using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Input;
using Dratanor.Library.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Gizmos;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.WindowOverlay;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	/// <summary>
	/// The interface handler of one document window: each operation sent to it goes to the handler
	/// that the operation table maps its type to. The window's overlay (OverlayUserInterface) and
	/// command container are built beside it in the window's scope and handed in through Load, which
	/// builds the table over them; operations sent before that fail.
	/// </summary>
	public sealed class UIHandler : IUIHandler
	{
		private readonly IDocumentWindow _documentWindow;

		private readonly IUIOperationHandlerConfigurationFactory _operationHandlerConfigurationFactory;

		private TypeMapper<IUIOperationHandler> _operationHandlers;

		/// <summary>
		/// Takes the services of the window that UIHandlerFactory gathers, in its order; the overlay
		/// is built from the same services by OverlayUserInterface, so only the document window and the
		/// operation table's factory are kept here.
		/// </summary>
		public UIHandler(IWindow window, IDocumentWindow documentWindow, IKeyHandler keyHandler, INonBlockingDispatcher nonBlockingDispatcher, IProgressReporter progressReporter, IProjectPipeline projectPipeline, ISlideInterfaceModel slideInterfaceModel, IClipboardDataService clipboardDataService, IColorSwatchSourceFactory colorSwatchSourceFactory, IColorSchemeResolverFactory colorSchemeResolverFactory, IConfiguration configuration, IUiOperationIdTransformer idTransformer, IEnvironment environment, IMetricsTracker metricsTracker, ICellToolboxProducer cellToolboxProducer, ITopLevelExceptionHandler topLevelExceptionHandler, IHotkeyListener hotkeyListener, IOverlayWindowFactory overlayWindowFactory, IPageObjectControlHandlerFactory pageObjectControlHandlerFactory, IHighlightPipeline highlightPipeline, ISelectionPipeline selectionPipeline, IUIOperationHandlerConfigurationFactory operationHandlerConfigurationFactory, IWindowsNativeService windowsNativeService)
		{
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
			_operationHandlerConfigurationFactory = operationHandlerConfigurationFactory ?? throw new ArgumentNullException(nameof(operationHandlerConfigurationFactory));
		}

		/// <summary>
		/// Builds the operation table over the window's command container and overlay.
		/// </summary>
		public void Load(IStatefulCommandHandlerContainer commands, IOverlayUserInterface userInterface)
		{
			_operationHandlers = _operationHandlerConfigurationFactory.Create(this, commands, userInterface);
		}

		/// <summary>
		/// Sends the operation to the handler mapped to its runtime type (the table's fallback for a
		/// type it does not map).
		/// </summary>
		public void Execute<T>(T uiOperation)
			where T : IUIOperation
		{
			if (uiOperation == null)
			{
				throw new ArgumentNullException(nameof(uiOperation));
			}

			if (_operationHandlers == null)
			{
				throw new InvalidOperationException("The interface handler has no overlay yet.");
			}

			_operationHandlers.Get(uiOperation.GetType()).Handle(uiOperation);
		}

		/// <summary>
		/// Pastes the clipboard onto the window's active slide through PowerPoint's own paste.
		/// </summary>
		public void Paste()
		{
			_documentWindow.ActiveSlide?.Paste();
		}

		public void Dispose()
		{
			_operationHandlers = null;
		}
	}
}
