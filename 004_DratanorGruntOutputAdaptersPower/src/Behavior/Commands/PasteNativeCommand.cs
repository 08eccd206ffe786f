/*
 * Empty command object whose type alone selects PasteNativeCommandHandler.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
	public sealed class PasteNativeCommand
	{
		public PasteNativeCommand()
		{
		}
	}
}
