/*
 * Handles a command that sets a static font size on an agenda object's master, mirroring the
 * font-colour handler. Text target data from AgendaChapterTargetingModule picks where the size is
 * written and what to do with the Active chapter. The handler then optionally prunes the active
 * font size, writes the new size, or re-applies the Active size afterwards. Everything is run as
 * one composite process.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.Commands.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

/// <summary>
/// Command to set the static font size of an agenda object.
/// </summary>
public sealed record SetAgendaObjectStaticFontSizeCommand(
    PageObjectKey ObjectKey,
    IStaticCustomizationTarget Target,
    double FontSize);


/// <summary>
/// Handler for <see cref="SetAgendaObjectStaticFontSizeCommand"/>.
/// </summary>
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("C121FF28-F080-451B-A2AB-C12694D508ED")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAgendaObjectStaticFontSizeCommand, ICommandContext>), false, "CommandHandlers", null)]
public partial class SetAgendaObjectStaticFontSizeCommandHandler(
    IResultInspector resultInspector) : ICommandHandler<SetAgendaObjectStaticFontSizeCommand, ICommandContext>
{
    /// <summary>
    /// FontSize is passed through unchanged; no range is checked here.
    /// </summary>
    public void Execute(SetAgendaObjectStaticFontSizeCommand command, ICommandContext ctx)
    {
        // The text-specific lookup gives a text target for the base write and an action for the
        // Active chapter.
        var targetData = AgendaChapterTargetingModule.GetTextTargetData(
            command.Target, command.ObjectKey, resultInspector);

        var processes = new List<IProcess<Project, Project>>();

        // Only one of the Prune and Set branches can run for a given ActiveAction. If neither
        // matches, only the base write is queued.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Prune)
        {
            processes.Add(new ChangeAgendaMasterProcess(command.ObjectKey, new PruneActiveFontSizeProcess()));
        }

        // Set custom base target
        processes.Add(new ChangeAgendaMasterProcess(
            command.ObjectKey,
            new SetStaticFontSizeProcess(command.FontSize, targetData.Target)));

        // GetActiveFontSize is called while the list is built, before ctx.Run, so it reads the
        // size before this command's changes. The result is written to the Active chapter target
        // after conversion with ToTextTarget.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Set)
        {
            // Re-apply the current active font size on the 'Active' chapter text target.
            processes.Add(new ChangeAgendaMasterProcess(
                command.ObjectKey,
                new SetStaticFontSizeProcess(GetActiveFontSize(command.ObjectKey), AgendaChapterTargetingModule.ToTextTarget(AgendaChapterCustomizationTarget.Active))));
        }

        // The one or two queued steps run together as a single composite process.
        ctx.Run(CompositeProjectProcess.Create(processes));
    }
}
