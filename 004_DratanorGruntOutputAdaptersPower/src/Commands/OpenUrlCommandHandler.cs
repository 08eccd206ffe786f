/*
 * Handles an open-URL command by passing its Url to the injected navigation service; the context
 * is not used.
 */
using Dratanor.Library.Net;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	public sealed class OpenUrlCommandHandler : ICommandHandler<OpenUrlCommand, ICommandContext>
	{
		private readonly IUrlNavigation _urlNavigation;

		public OpenUrlCommandHandler(IUrlNavigation urlNavigation)
		{
			_urlNavigation = urlNavigation;
		}

		public void Execute(OpenUrlCommand command, ICommandContext ctx)
		{
			_urlNavigation.Navigate(command.Url);
		}
	}
}
