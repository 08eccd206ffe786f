/*
 * Sets the font size of a chart page object. The handler wraps a font-size process in a
 * ChartObject page-object change and runs it.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetChartObjectFontSizeCommand
    {
        /// <summary>
        /// The size is stored as given with no range check, so a zero, negative or NaN value
        /// reaches the process unchanged.
        /// </summary>
        public SetChartObjectFontSizeCommand(double fontSize, PageObjectKey pageObjectKey)
        {
            FontSize = fontSize;
            PageObjectKey = pageObjectKey;
        }

        public double FontSize { get; }

        public PageObjectKey PageObjectKey { get; }
    }

    [TrackMetric("B0C9B97A-DFC0-48ED-A89E-04214EA1E06D"), RequiredLicenseCapability(LicenseCapability.Edit), VisualizeProgress]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetChartObjectFontSizeCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetChartObjectFontSizeCommandHandler : ICommandHandler<SetChartObjectFontSizeCommand, ICommandContext>
    {
        public void Execute(SetChartObjectFontSizeCommand command, ICommandContext ctx)
        {
            // The change is typed to ChartObject and keyed by the command's page-object key.
            ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectFontSizeProcess(command.FontSize)));
        }
    }
}
