/*
 * Copies the modifiers of a source agenda object onto other agenda objects. The handler pairs the
 * source key with a private Process inside HarmonizeAgendaObjectProcess and runs that through the
 * command context. Whenever the Process resolves an input against the source, the input receives a
 * clone of the source's modifiers. Each Execute call hands the injected cloner to a new Process.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record HarmonizeAgendaObjectModifiersCommand(
    PageObjectKey SourceKey);

[VisualizeProgress]
[Analytics.TrackMetric("B811B998-099F-460B-9A9D-33690639EF2E")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<HarmonizeAgendaObjectModifiersCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class HarmonizeAgendaObjectModifiersCommandHandler : ICommandHandler<HarmonizeAgendaObjectModifiersCommand, ICommandContext>
{
    private readonly IUniqueCloner<ModifierCollection> _cloner;

    public HarmonizeAgendaObjectModifiersCommandHandler(IUniqueCloner<ModifierCollection> cloner) => _cloner = cloner;

    public void Execute(HarmonizeAgendaObjectModifiersCommand command, ICommandContext ctx)
    {
        ctx.Run(new HarmonizeAgendaObjectProcess(command.SourceKey, new Process(_cloner)));
    }

    private sealed class Process : IHarmonizeProcess<IAgendaPageObject>
    {
        private readonly IUniqueCloner<ModifierCollection> _cloner;

        public Process(IUniqueCloner<ModifierCollection> cloner) => _cloner = cloner;

        public IAgendaPageObject Resolve(IAgendaPageObject input, IAgendaPageObject source)
        {
            // The source itself is returned untouched, so it is never given a clone of its own
            // modifiers.
            if (ReferenceEquals(input, source))
            {
                return input;
            }

            var result = _cloner.Clone(source.Modifiers);

            // The cast assumes WithModifiers on an agenda object yields an agenda object; if it
            // does not, an InvalidCastException is thrown.
            return (IAgendaPageObject)input.WithModifiers(result);
        }
    }
}
