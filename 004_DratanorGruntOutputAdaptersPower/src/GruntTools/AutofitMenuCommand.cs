/*
 * A command with no data, paired with a handler whose Execute is empty, so running it changes
 * nothing.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class AutofitMenuCommand { }
	
	[VisualizeProgress]
	public sealed class AutofitMenuCommandHandler :
		ICommandHandler<AutofitMenuCommand, ICommandContext>
	{
		public void Execute(AutofitMenuCommand command, ICommandContext ctx)
		{
		}
	}
}
