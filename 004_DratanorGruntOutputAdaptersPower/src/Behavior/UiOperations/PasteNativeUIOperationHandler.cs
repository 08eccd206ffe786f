/*
 * Routes a paste-native UI operation to the interface handler's Paste method.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations
{
	public sealed class PasteNativeUIOperationHandler : Dratanor.Oak.Core.Positioning.IUIOperationHandler
	{
		private readonly UIHandler _uiHandler;

		public PasteNativeUIOperationHandler(UIHandler uiHandler)
		{
			this._uiHandler = uiHandler ?? throw new ArgumentNullException("uiHandler");
		}

		public void Handle(IUIOperation uiOperation)
		{
			// The cast throws InvalidCastException for any other operation type; its result is
			// discarded.
			_ = (PasteNativeUIOperation)uiOperation;
			this._uiHandler.Paste();
		}
	}
}
