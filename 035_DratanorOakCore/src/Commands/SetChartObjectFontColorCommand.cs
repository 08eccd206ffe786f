/*
 * Sets the font color of a chart page object. The command holds a color pointer and a page-object
 * key. The handler runs a font-color process on the ChartObject with that key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetChartObjectFontColorCommand
    {
        public SetChartObjectFontColorCommand(IColorPointer color, PageObjectKey pageObjectKey)
        {
            // A null color throws ArgumentNullException at construction, so a command built
            // through this constructor always carries a color.
            Color = color ?? throw new ArgumentNullException(nameof(color));
            PageObjectKey = pageObjectKey;
        }

        public IColorPointer Color { get; }

        public PageObjectKey PageObjectKey { get; }
    }

    [TrackMetric("78964A6A-4CA7-455E-9F4D-B2BCF272FD0C"), RequiredLicenseCapability(LicenseCapability.Edit), VisualizeProgress]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetChartObjectFontColorCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetChartObjectFontColorCommandHandler : ICommandHandler<SetChartObjectFontColorCommand, ICommandContext>
    {
        public void Execute(SetChartObjectFontColorCommand command, ICommandContext ctx)
        {
            // The change is typed to ChartObject, and the color pointer goes straight to the
            // process.
            ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectFontColorProcess(command.Color)));
        }
    }
}
