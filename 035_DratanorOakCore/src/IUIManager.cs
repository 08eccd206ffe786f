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
	}
}
