/*
 * Handles a command that sets a static fill colour on an agenda object's master by building a
 * short list of project processes and running them as one composite. AgendaChapterTargetingModule
 * supplies target data: the target the new colour is written to, and an action for the 'Active'
 * chapter target. Depending on that action, the handler first prunes the active background colour,
 * or afterwards writes back the Active fill colour it read from the current result. The new
 * fill-colour write always sits between these steps.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.Commands.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands.Agenda;

/// <summary>
/// Command to set the static fill colour of an agenda object on the master.
/// </summary>
public sealed record SetAgendaObjectStaticFillColorCommand(
    PageObjectKey ObjectKey,
    IStaticCustomizationTarget Target,
    IColorPointer FillColor);


/// <summary>
/// Handler for <see cref="SetAgendaObjectStaticFillColorCommand"/>. Applies a static fill colour override
/// to the agenda master.
/// </summary>
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("EAA4D438-1819-499D-B227-155C2D450F24")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAgendaObjectStaticFillColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public class SetAgendaObjectStaticFillColorCommandHandler(
    IResultInspector resultInspector) : ICommandHandler<SetAgendaObjectStaticFillColorCommand, ICommandContext>
{
    /// <summary>
    /// Reads the fill colour currently resolved for the Active chapter state from the object's
    /// agenda result. It falls back to a default NoneColorPointer when there is no agenda result or
    /// when resolution yields null.
    /// </summary>
    private IColorPointer GetActiveFillColor(PageObjectKey pageObjectKey)
    {
        var result = resultInspector.FindPageObjectResult<AgendaPageObjectResult>(pageObjectKey);
        if (result is null)
        {
            return default(NoneColorPointer);
        }

        // Resolution always uses the Active state selector, whatever target the command names.
        var stateSelector = AgendaChapterStateSelector.Active;

        return AgendaChapterTargetingModule.ResolveColorPointer<Dratanor.Oak.Core.SyntaxStructure.Properties.FillProperty>(
            result.Package, stateSelector) ?? default(NoneColorPointer);
    }

    public void Execute(SetAgendaObjectStaticFillColorCommand command, ICommandContext ctx)
    {
        // isTextTarget is false here, unlike the font handlers, which call GetTextTargetData
        // instead.
        var targetData = AgendaChapterTargetingModule.GetTargetData(
            command.Target, command.ObjectKey, isTextTarget: false, resultInspector);

        var processes = new List<IProcess<Project, Project>>();

        // ActiveAction is a single value, so at most one of the Prune and Set branches runs. With
        // any other value the list holds only the base write.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Prune)
        {
            processes.Add(new ChangeAgendaMasterProcess(command.ObjectKey, new PruneActiveBackgroundColorProcess()));
        }

        processes.Add(new ChangeAgendaMasterProcess(
            command.ObjectKey,
            new SetStaticFillColorProcess(command.FillColor, targetData.Target)));

        // GetActiveFillColor is evaluated while the list is built, before ctx.Run, so it captures
        // the Active colour as it stands before this command. That value is written onto
        // AgendaChapterCustomizationTarget.Active.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Set)
        {
            // Re-apply the current active fill colour on the 'Active' chapter target.
            processes.Add(new ChangeAgendaMasterProcess(
                command.ObjectKey,
                new SetStaticFillColorProcess(GetActiveFillColor(command.ObjectKey), AgendaChapterCustomizationTarget.Active)));
        }

        // The one or two collected steps are wrapped into a single composite process and run once
        // through the context.
        ctx.Run(CompositeProjectProcess.Create(processes));
    }
}
