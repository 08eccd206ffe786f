/*
 * Sets a static font weight on one text target of an agenda object. AgendaChapterTargetingModule
 * resolves the command's target into a text target plus an active action. From these the handler
 * builds an ordered list of ChangeAgendaMasterProcess steps and runs them as one composite.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record SetAgendaObjectStaticBoldCommand(
    PageObjectKey ObjectKey,
    IStaticCustomizationTarget Target,
    FontWeight Value);

[VisualizeProgress]
[Analytics.TrackMetric("72BD88D0-7991-4F5E-988E-EB69F367AAAB")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAgendaObjectStaticBoldCommand, ICommandContext>), false, "CommandHandlers")]
public sealed partial class SetAgendaObjectStaticBoldCommandHandler : ICommandHandler<SetAgendaObjectStaticBoldCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector;

    public SetAgendaObjectStaticBoldCommandHandler(IResultInspector resultInspector) => _resultInspector = resultInspector;

    public void Execute(SetAgendaObjectStaticBoldCommand command, ICommandContext ctx)
    {
        var targetData = AgendaChapterTargetingModule.GetTextTargetData(command.Target, command.ObjectKey, _resultInspector);

        var processes = new List<IProcess<Project, Project>>();

        // For Prune, the active font weight is pruned before the static weight is written.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Prune)
        {
            processes.Add(new ChangeAgendaMasterProcess(command.ObjectKey, new PruneActiveFontWeightProcess()));
        }

        processes.Add(new ChangeAgendaMasterProcess(command.ObjectKey, new SetStaticFontWeightProcess(command.Value, targetData.Target)));

        // For Set, the Active target is written with the value GetActiveBoldState returns. That
        // value is read while the list is being built, so it is taken before any step of this
        // command is applied.
        if (targetData.ActiveAction == AgendaChapterTargetActiveAction.Set)
        {
            var currentActiveValue = GetActiveBoldState(command.ObjectKey);
            var activeTarget = AgendaChapterTargetingModule.ToTextTarget(AgendaChapterCustomizationTarget.Active);

            processes.Add(
                new ChangeAgendaMasterProcess(
                    command.ObjectKey,
                    new SetStaticFontWeightProcess(currentActiveValue, activeTarget)));
        }

        // Every step goes through a single ctx.Run call.
        ctx.Run(CompositeProjectProcess.Create(processes));
    }
}
