/*
 * Reads the switch's current state from configuration and executes a SetRuntimeSettingCommand with
 * the opposite value, so the change goes through the command context instead of being written
 * here.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Flips the "DataWarningsInSlide" switch that the data warnings toggle
    /// (DataWarningsToggleButton) shows as pressed, through SetRuntimeSettingCommand.
    /// </summary>
    public sealed class ToggleDataWarningsCommandHandler : ICommandHandler<ToggleDataWarningsCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;

        public ToggleDataWarningsCommandHandler(IConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public void Execute(ToggleDataWarningsCommand command, ICommandContext ctx)
        {
            // The key appears twice and both must name the same switch; otherwise the toggle would
            // set one switch from the state of another.
            ctx.Execute(new SetRuntimeSettingCommand("DataWarningsInSlide", !_configuration.IsEnabled("DataWarningsInSlide")));
        }
    }
}
