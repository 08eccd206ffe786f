/*
 * Supplies a do-nothing UI handler for any window: Execute ignores every operation and Dispose
 * releases nothing.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Behavior.Operations;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public class NoUIHandlerFactory : Dratanor.Grunt.OutputAdapters.PowerPoint.Binders.IUIHandlerFactory
	{
		private class UIHandler : Dratanor.Oak.Core.IUIHandler
		{
			public void Dispose()
			{
			}

			public void Execute<T>(T uiOperation)
				where T : IUIOperation
			{
			}
		}

		public IUIHandler Create(Dratanor.Oak.Core.IWindow window)
		{
			// Returns a new stateless instance on each call and ignores the window.
			return new NoUIHandlerFactory.UIHandler();
		}
	}
}
