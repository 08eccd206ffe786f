using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Positioning;
using System;


namespace Dratanor.Oak.Core {

	public interface IUIManager : IDisposable {

		///<summary>Gets a reference to the currently active highlight pipeline, or a Nil object.</summary>
		IHighlightPipeline HighlightPipeline { get; }

		///<summary>Gets a reference to the currently active selection pipeline, or a Nil object.</summary>
		ISelectionPipeline SelectionPipeline { get; }

		/// <summary>
		/// The page-object selection of this window, as a single item and as a list.
		/// </summary>
		ISharedSelectionState SharedSelectionState { get; }

		/// <summary>
		/// The session the UI works on.
		/// </summary>
		ISession Session { get; }

		/// <summary>
		/// Holds the command handlers that keep state between invocations.
		/// </summary>
		IStatefulCommandHandlerContainer StatefulCommandHandlerContainer { get; }

		/// <summary>
		/// The window this manager belongs to.
		/// </summary>
		IWindow Window { get; }

		/// <summary>
		/// Tells the objects to perform the passed operation.
		/// </summary>
		void Execute(IUIOperation uiOperation);

		/// <summary>
		/// The host hands in the window's command handlers, its UI handler and the window itself once
		/// each is built.
		/// </summary>
		void SetCommandHandlerContainer(IStatefulCommandHandlerContainer container);

		void SetHandler(IUIHandler handler);

		void SetWindow(IWindow window);
	}
}
