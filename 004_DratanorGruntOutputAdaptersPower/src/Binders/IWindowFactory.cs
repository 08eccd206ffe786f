/*
 * Creates a new window; implementations supply its dependencies themselves.
 */
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	public interface IWindowFactory
	{
		IWindow Create();
	}
}
