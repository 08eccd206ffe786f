using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Services;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// "Restart now" on the notice of an installed update: the installer service starts the
    /// restarter program, handed the presentations that are open, and PowerPoint is closed (asking
    /// to save what is unsaved), so that the restarter starts it again.
    /// </summary>
    public sealed class RestartCommandHandler : ICommandHandler<RestartCommand, ICommandContext>
    {
        private readonly IApplication _application;
        private readonly IInstallerService _installerService;

        public RestartCommandHandler(IApplication application, IInstallerService installerService)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            _installerService = installerService ?? throw new ArgumentNullException(nameof(installerService));
        }

        public void Execute(RestartCommand command, ICommandContext ctx)
        {
            RestartAsync(_application.Presentations.Select(x => x.FullName).ToImmutableArray()).Forget();
        }

        private async Task RestartAsync(ImmutableArray<string> presentations)
        {
            await _installerService.Restart(presentations);
            _application.Quit();
        }
    }
}
