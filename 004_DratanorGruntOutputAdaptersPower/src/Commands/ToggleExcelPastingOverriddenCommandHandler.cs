/*
 * Inverts the PasteFromExcel switch by reading its state from configuration and sending the
 * negated value through the command context as a SetRuntimeSettingCommand.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Flips the "PasteFromExcel" switch that the Grunt pasting toggle
    /// (ExcelPastingOverriddenToggleButton) shows as pressed, through SetRuntimeSettingCommand.
    /// </summary>
    public sealed class ToggleExcelPastingOverriddenCommandHandler : ICommandHandler<ToggleExcelPastingOverriddenCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;

        public ToggleExcelPastingOverriddenCommandHandler(IConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public void Execute(ToggleExcelPastingOverriddenCommand command, ICommandContext ctx)
        {
            // Example: while IsEnabled reports true, the command sets the switch to false, and a
            // second run sets it back to true.
            ctx.Execute(new SetRuntimeSettingCommand("PasteFromExcel", !_configuration.IsEnabled("PasteFromExcel")));
        }
    }
}
