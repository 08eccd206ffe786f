/*
 * A command with no data and a handler whose Execute body is empty, so dispatching it has no
 * effect.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class ArrangeMenuCommand { }
	
	[VisualizeProgress]
	public sealed class ArrangeMenuCommandHandler :
		ICommandHandler<ArrangeMenuCommand, ICommandContext>
	{
		public void Execute(ArrangeMenuCommand command, ICommandContext ctx)
		{
		}
	}
}
