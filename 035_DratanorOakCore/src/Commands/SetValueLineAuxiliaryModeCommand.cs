/*
 * Carries a modifier auxiliary key and a value line mode, and applies the mode to that auxiliary.
 * The handler builds a process from the mode alone and wraps it in an auxiliary change process
 * typed to ValueLineModifierAuxiliary, which receives the key, then runs it through the command
 * context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.AuxiliaryProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System;
using Dratanor.WebApi.Models;
using Dratanor.WebApi;
namespace Dratanor.Oak.Core.Commands;

public sealed class SetValueLineAuxiliaryModeCommand
{
	public SetValueLineAuxiliaryModeCommand(
		ModifierAuxiliaryKey auxiliaryKey,
		IValueLineAuxiliaryMode mode)
	{
		AuxiliaryKey = auxiliaryKey;
		// A null mode throws ArgumentNullException at construction; the auxiliary key has no
		// check.
		Mode = mode ?? throw new ArgumentNullException(nameof(mode));
	}

	public ModifierAuxiliaryKey AuxiliaryKey { get; }
	public IValueLineAuxiliaryMode Mode { get; }
}

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetValueLineAuxiliaryModeCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class SetValueLineAuxiliaryModeCommandHandler : ICommandHandler<SetValueLineAuxiliaryModeCommand, ICommandContext>
{
	public void Execute(SetValueLineAuxiliaryModeCommand command, ICommandContext commandContext)
	{
		// The inner process knows only the mode; which auxiliary it applies to comes from the key
		// given to the wrapping process below.
		var process = new SetValueLineAuxiliaryProcess(command.Mode);

		commandContext.Run(new ChangeAuxiliaryProcess<ValueLineModifierAuxiliary>(command.AuxiliaryKey, process));
	}
}
