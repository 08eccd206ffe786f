using Dratanor.Logging;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Positioning;
using System;


namespace Dratanor.Oak.Core {

	/// <summary>
	/// The UI side of one window on a session: its selection and highlight pipelines over the
	/// session's project pipeline, and the window, command handlers and UI handler that the host
	/// hands in once they exist.
	/// </summary>
	public sealed class UIManager : IUIManager {

		private readonly HighlightPipeline _highlightPipeline;
		private readonly SharedSelectionState _sharedSelectionState;
		private readonly SelectionPipeline _selectionPipeline;
		private IUIHandler _handler;

		public UIManager(ISession session, ILogger logger) {
			Session = session ?? throw new ArgumentNullException(nameof(session));

			_selectionPipeline = new SelectionPipeline(session.Pipeline, session.ResultInspector, logger);
			_highlightPipeline = new HighlightPipeline(session.Pipeline, session.ResultInspector);
			_sharedSelectionState = new SharedSelectionState(_selectionPipeline);
		}

		public IHighlightPipeline HighlightPipeline => _highlightPipeline;

		public ISelectionPipeline SelectionPipeline => _selectionPipeline;

		public ISession Session { get; }

		public ISharedSelectionState SharedSelectionState => _sharedSelectionState;

		public IStatefulCommandHandlerContainer StatefulCommandHandlerContainer { get; private set; }

		public IWindow Window { get; private set; }

		public void Dispose() {
			_sharedSelectionState.Dispose();
			_highlightPipeline.Dispose();
			_selectionPipeline.Dispose();
			_handler?.Dispose();
		}

		/// <summary>
		/// Throws while no UI handler has been set.
		/// </summary>
		public void Execute(IUIOperation uiOperation) {
			if (_handler == null)
				throw new InvalidOperationException("The UI manager has no UI handler yet.");

			_handler.Execute(uiOperation);
		}

		public void SetCommandHandlerContainer(IStatefulCommandHandlerContainer container) {
			StatefulCommandHandlerContainer = container ?? throw new ArgumentNullException(nameof(container));
		}

		public void SetHandler(IUIHandler handler) {
			_handler = handler ?? throw new ArgumentNullException(nameof(handler));
		}

		public void SetWindow(IWindow window) {
			Window = window ?? throw new ArgumentNullException(nameof(window));
		}
	}
}
