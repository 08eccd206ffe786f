/*
 * Returns the stateful command container of the active window.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public interface IActiveScopeResolver
	{
		IStatefulCommandHandlerContainer ResolveActiveWindowCommands();
	}
}
