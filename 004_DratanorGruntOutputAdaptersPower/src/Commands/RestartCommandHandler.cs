using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Services;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// "Restart now" on the notice of an installed update: the installer service restarts
    /// PowerPoint through the restarter program, handed the presentations that are open.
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
            _installerService.Restart(_application.Presentations.Select(x => x.FullName).ToImmutableArray()).Forget();
        }
    }
}
