/*
 * Sets the font family of a chart page object. The handler wraps a font-family process in a
 * ChartObject page-object change and runs it through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetChartObjectFontFamilyCommand
    {
        /// <summary>
        /// Unlike the color command, this constructor checks neither argument.
        /// </summary>
        public SetChartObjectFontFamilyCommand(FontFamilyKey fontKey, PageObjectKey pageObjectKey)
        {
            FontKey = fontKey;
            PageObjectKey = pageObjectKey;
        }

        public FontFamilyKey FontKey { get; }

        public PageObjectKey PageObjectKey { get; }
    }

    [TrackMetric("1E3363D0-FD0C-40A9-9A8E-DE6F290D908A"), RequiredLicenseCapability(LicenseCapability.Edit), VisualizeProgress]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetChartObjectFontFamilyCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetChartObjectFontFamilyCommandHandler : ICommandHandler<SetChartObjectFontFamilyCommand, ICommandContext>
    {
        public void Execute(SetChartObjectFontFamilyCommand command, ICommandContext ctx)
        {
            // The font key is passed as given, and the process is scoped to the ChartObject with
            // the command's key.
            ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectFontFamilyProcess(command.FontKey)));
        }
    }
}
