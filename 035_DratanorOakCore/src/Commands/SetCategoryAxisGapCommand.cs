/*
 * Changes the gap setting of a plot's category axis. The command holds a page-object key, a plot
 * key and a value paired with a SizeSettingMode. The handler reads only the plot key and the
 * value, and passes the value to a plot-definition change process.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetCategoryAxisGapCommand
    {
        /// <summary>
        /// Stores the arguments unchanged and checks none of them.
        /// </summary>
        public SetCategoryAxisGapCommand(PageObjectKey pageObjectKey, PlotDefinitionKey plotKey, ModableValue<double, SizeSettingMode> value)
        {
            PageObjectKey = pageObjectKey;
            PlotKey = plotKey;
            Value = value;
        }

        public PageObjectKey PageObjectKey { get; }

        public PlotDefinitionKey PlotKey { get; }

        /// <summary>
        /// The value and its SizeSettingMode, passed as is to the gap process.
        /// </summary>
        public ModableValue<double, SizeSettingMode> Value { get; }
    }

    /// <summary>
    /// Requires the Edit capability, and the AutoRegister arguments tie this handler to
    /// SetCategoryAxisGapCommand with a scoped lifestyle.
    /// </summary>
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetCategoryAxisGapCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetCategoryAxisGapCommandHandler
        : ICommandHandler<SetCategoryAxisGapCommand, ICommandContext>
    {
        public void Execute(SetCategoryAxisGapCommand command, ICommandContext ctx)
        {
            // Uses the ChangePlotDefinitionProcess constructor rather than Create<T>, so no
            // plot-definition interface is named here, and PageObjectKey is never read.
            ctx.Run(new ChangePlotDefinitionProcess(command.PlotKey, new SetCategoryAxisGapValueProcess(command.Value)));
        }
    }
}
