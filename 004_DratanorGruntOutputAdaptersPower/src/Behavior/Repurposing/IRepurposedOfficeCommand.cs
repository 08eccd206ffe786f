/*
 * Runs a repurposed Office command, reporting through cancelDefault whether to cancel the default.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
	public interface IRepurposedOfficeCommand
	{
		void Execute(out bool cancelDefault);
	}
}
