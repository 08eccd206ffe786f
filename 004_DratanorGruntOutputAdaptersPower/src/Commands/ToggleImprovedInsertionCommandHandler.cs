/*
 * Reads the VisualPageObjectInsertion switch from configuration and executes a
 * SetRuntimeSettingCommand carrying its negation. The setting itself is changed by that command's
 * handler, not here.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Flips the "VisualPageObjectInsertion" switch that the visual insertion toggle
    /// (ImprovedInsertionToggleButton) shows as pressed, through SetRuntimeSettingCommand.
    /// </summary>
    public sealed class ToggleImprovedInsertionCommandHandler : ICommandHandler<ToggleImprovedInsertionCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;

        public ToggleImprovedInsertionCommandHandler(IConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public void Execute(ToggleImprovedInsertionCommand command, ICommandContext ctx)
        {
            // The read and the write both use the same key string; if they drifted apart, the
            // toggle would invert the wrong switch's state.
            ctx.Execute(new SetRuntimeSettingCommand("VisualPageObjectInsertion", !_configuration.IsEnabled("VisualPageObjectInsertion")));
        }
    }
}
