/*
 * Opens a fixed support web address through the operating system shell so the default handler
 * shows it. The command and context are not read.
 */
using System.Diagnostics;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class OpenGruntKnowledgeBaseCommandHandler : ICommandHandler<OpenGruntKnowledgeBaseCommand, ICommandContext>
	{
		public void Execute(OpenGruntKnowledgeBaseCommand command, ICommandContext ctx)
		{
			Process.Start(new ProcessStartInfo("https://support.vendor.example") { UseShellExecute = true });
		}
	}
}
