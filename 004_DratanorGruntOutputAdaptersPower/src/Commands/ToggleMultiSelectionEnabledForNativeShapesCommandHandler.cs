/*
 * Flips the native-shape smart selection setting by reading its current value from the
 * configuration and sending the opposite back as a runtime setting command.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Flips the "SmartSelectionForNativeShapes" switch that the smart selection toggle
    /// (MultiSelectionToggleButton) shows as pressed, through SetRuntimeSettingCommand.
    /// </summary>
    public sealed class ToggleMultiSelectionEnabledForNativeShapesCommandHandler : ICommandHandler<ToggleMultiSelectionEnabledForNativeShapesCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;

        public ToggleMultiSelectionEnabledForNativeShapesCommandHandler(IConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public void Execute(ToggleMultiSelectionEnabledForNativeShapesCommand command, ICommandContext ctx)
        {
            // The current value is read when Execute runs, not at construction, so every call
            // flips whatever is stored now: enabled becomes false, disabled becomes true.
            ctx.Execute(new SetRuntimeSettingCommand("SmartSelectionForNativeShapes", !_configuration.IsEnabled("SmartSelectionForNativeShapes")));
        }
    }
}
