using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Flips the named switch that the debug toggle (ConfigurationToggleButton) over the same name
    /// shows as pressed, through SetRuntimeSettingCommand.
    /// </summary>
    public sealed class ToggleRuntimeSettingCommandHandler : ICommandHandler<ToggleRuntimeSettingCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;

        public ToggleRuntimeSettingCommandHandler(IConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public void Execute(ToggleRuntimeSettingCommand command, ICommandContext ctx)
        {
            ctx.Execute(new SetRuntimeSettingCommand(command.SettingName, !_configuration.IsEnabled(command.SettingName)));
        }
    }
}
