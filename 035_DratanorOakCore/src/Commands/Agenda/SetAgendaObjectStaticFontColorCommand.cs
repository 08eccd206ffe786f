/*
 * Handles a command that sets a static font colour on an agenda object's master. It follows the
 * same pattern as the fill-colour handler, but uses text targets throughout. GetTextTargetData
 * chooses the write target and an action for the Active chapter. The handler may prune the active
 * font colour first, then writes the new colour. Alternatively, after that write it restores the
 * Active font colour, which it reads through a composite text selector. All steps are then run as
 * one composite process.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

/// <summary>
/// Command to set the static font (foreground) colour of an agenda object.
/// </summary>
public sealed record SetAgendaObjectStaticFontColorCommand(
    PageObjectKey ObjectKey,
    IStaticCustomizationTarget Target,
    IColorPointer FontColor);


/// <summary>
/// Handler for <see cref="SetAgendaObjectStaticFontColorCommand"/>.
/// </summary>
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("0D3DD516-6B44-457E-8F43-4DFF549D716A")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAgendaObjectStaticFontColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public class SetAgendaObjectStaticFontColorCommandHandler(
    IResultInspector resultInspector) : ICommandHandler<SetAgendaObjectStaticFontColorCommand, ICommandContext>
{
    /// <summary>
    /// Returns the foreground colour currently resolved for the Active chapter's text from the
    /// agenda result. It falls back to a default NoneColorPointer if there is no result or nothing
    /// resolves.
    /// </summary>
    private IColorPointer GetActiveFontColor(PageObjectKey pageObjectKey)
    {
        var result = resultInspector.FindPageObjectResult<AgendaPageObjectResult>(pageObjectKey);
        if (result is null)
        {
            return default(NoneColorPointer);
        }

        // The selector is built from text within the combination of NonGraphicsCustomizationTarget
        // and the Active chapter target.
        var compositionTarget = TextWithinCustomizationTarget.Create(
            AllCompositionCustomizationTarget.Create(
            [
                NonGraphicsCustomizationTarget.Create(),
                AgendaChapterCustomizationTarget.Active
            ]));
        var activeTarget = compositionTarget.GetSelector();
        // Only ForegroundProperty is resolved, under that composite selector.
        return AgendaChapterTargetingModule.ResolveColorPointer<Dratanor.Oak.Core.SyntaxStructure.Properties.ForegroundProperty>(
            result.Package, activeTarget) ?? default(NoneColorPointer);
    }

    public void Execute(SetAgendaObjectStaticFontColorCommand command, ICommandContext ctx)
    {
        // The text-specific target data means targetData.Target is already a text target, so no
        // conversion is needed before the base write.
        var targetData = AgendaChapterTargetingModule.GetTextTargetData(
            command.Target, command.ObjectKey, resultInspector);

        var processes = new List<IProcess<Project, Project>>();

        // Prune and Set are exclusive values of one field, so the list ends up with either one or
        // two processes.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Prune)
        {
            processes.Add(new ChangeAgendaMasterProcess(command.ObjectKey, new PruneActiveFontColorProcess()));
        }

        // Set custom base target
        processes.Add(new ChangeAgendaMasterProcess(
            command.ObjectKey,
            new SetStaticFontColorProcess(command.FontColor, targetData.Target)));

        // The Active colour is read here, before ctx.Run, so it reflects the state before this
        // command. It is written to the Active chapter target after ToTextTarget converts it to
        // text form.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Set)
        {
            // Re-apply the current active font colour on the 'Active' chapter text target.
            processes.Add(new ChangeAgendaMasterProcess(
                command.ObjectKey,
                new SetStaticFontColorProcess(GetActiveFontColor(command.ObjectKey), AgendaChapterTargetingModule.ToTextTarget(AgendaChapterCustomizationTarget.Active))));
        }

        // All collected steps go into one composite process that the context runs once.
        ctx.Run(CompositeProjectProcess.Create(processes));
    }
}
