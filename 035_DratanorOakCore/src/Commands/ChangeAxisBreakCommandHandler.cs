/*
 * Handles the command that adds or removes an axis break on a value axis by running one
 * value-axis-settings process through the command context. Removing needs only the break key.
 * Adding builds a break whose kind depends on a configuration flag, and does nothing when the
 * command has no axis ratio.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
    [VisualizeProgress]
    [TrackMetric("{5B50D35C-8146-4CCD-95DE-4FAA5DE5C74D}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ChangeAxisBreakCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class ChangeAxisBreakCommandHandler : ICommandHandler<ChangeAxisBreakCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;

        public ChangeAxisBreakCommandHandler(IConfiguration configuration) =>
            _configuration = configuration;

        /// <summary>
        /// Returns null when there is no ratio, so Execute skips the add. With the flag on, the
        /// ratio goes into a RatioAxisBreak with 0 as its third argument. Otherwise LegacyAxisBreak
        /// keeps only the key, and the ratio is not used.
        /// </summary>
        private IAxisBreak? CreateAxisBreak(ChangeAxisBreakCommand command)
        {
            if(command.AxisRatio == null)
                return null;
            
            if(_configuration.IsEnabled("AxisBreak20"))
                return new RatioAxisBreak(command.AxisBreakKey, command.AxisRatio.Value, 0);
            else
                return new LegacyAxisBreak(command.AxisBreakKey);
        }

        public void Execute(ChangeAxisBreakCommand command, ICommandContext commandContext)
        {
            // Removal is checked first, so a removing command works without a ratio.
            if(command.Remove)
            {
                commandContext.Run(new ChangeValueAxisSettingsProcess(command.ValueAxisKey, new RemoveAxisBreakProcess(command.AxisBreakKey)));
            }
            else
            {
                var axisBreak = CreateAxisBreak(command);

                if(axisBreak == null)
                    return;

                commandContext.Run(new ChangeValueAxisSettingsProcess(command.ValueAxisKey, new AddAxisBreakProcess(axisBreak)));
            }
        }
    }
}
