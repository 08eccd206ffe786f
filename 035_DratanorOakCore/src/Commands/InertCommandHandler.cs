/*
 * A command handler whose parameterless Execute does nothing at all.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Commands;

public sealed class InertCommandHandler : ICommandHandler
{
    public void Execute()
    {
    }
}
