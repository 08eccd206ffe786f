/*
 * Opens a fixed release-notes web address through the operating system shell so the default
 * handler shows it. The command and context are not read.
 */
using System.Diagnostics;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class OpenGruntReleaseNotesCommandHandler : ICommandHandler<OpenGruntReleaseNotesCommand, ICommandContext>
	{
		public void Execute(OpenGruntReleaseNotesCommand command, ICommandContext ctx)
		{
			Process.Start(new ProcessStartInfo("https://app.vendor.example/release-notes/") { UseShellExecute = true });
		}
	}
}
