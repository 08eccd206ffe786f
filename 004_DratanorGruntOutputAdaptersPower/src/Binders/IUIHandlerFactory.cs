/*
 * Creates the UI handler bound to a given window.
 */
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	public interface IUIHandlerFactory
	{
		IUIHandler Create(IWindow window);
	}
}
