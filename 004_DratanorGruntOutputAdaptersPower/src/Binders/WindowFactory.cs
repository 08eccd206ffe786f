/*
 * Creates Window objects that share one session and one selection pipeline. Instead of building a
 * command container and UI handler up front, it gives Window two lambdas that take a window. The
 * container and handler made through them are therefore created for that specific window, and the
 * factory holds no per-window state.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	public sealed class WindowFactory : Dratanor.Grunt.OutputAdapters.PowerPoint.Binders.IWindowFactory
	{
		private readonly Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.IStatefulCommandHandlerContainerFactory _commandsFactory;

		private readonly ISelectionPipeline _selectionPipeline;

		private readonly ISession _session;

		private readonly Dratanor.Grunt.OutputAdapters.PowerPoint.Binders.IUIHandlerFactory _uIHandlerFactory;

		public WindowFactory(Dratanor.Grunt.OutputAdapters.PowerPoint.Binders.IUIHandlerFactory uIHandlerFactory, Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.IStatefulCommandHandlerContainerFactory commandsFactory, ISelectionPipeline selectionPipeline, ISession session)
		{
			this._uIHandlerFactory = uIHandlerFactory ?? throw new ArgumentNullException("uIHandlerFactory");
			this._commandsFactory = commandsFactory ?? throw new ArgumentNullException("commandsFactory");
			this._selectionPipeline = selectionPipeline ?? throw new ArgumentNullException("selectionPipeline");
			this._session = session ?? throw new ArgumentNullException("session");
		}

		public IWindow Create()
		{
			// Each lambda forwards its window argument to the matching injected factory, so every
			// Window gets its own container and UI handler.
			return new Window(this._session, this._selectionPipeline, (IWindow window) => this._commandsFactory.Create(window), (IWindow window) => this._uIHandlerFactory.Create(window));
		}
	}
}
