/*
 * Binds a handler to one fixed command so it can run later with no arguments; each Execute call
 * invokes the factory for a fresh context and passes it along with the stored command.
 */
namespace Dratanor.Oak.Core.Behavior;

public sealed class BakedCommandHandler<TCommand> : ICommandHandler
{
    private readonly TCommand _command;
    private readonly Func<ICommandContext> _commandContextFactory;
    private readonly ICommandHandler<TCommand, ICommandContext> _handler;

    public BakedCommandHandler(ICommandHandler<TCommand, ICommandContext> handler, TCommand command, Func<ICommandContext> commandContextFactory)
    {
        _handler = handler;
        _command = command;
        _commandContextFactory = commandContextFactory;
    }

    public void Execute()
    {
        _handler.Execute(_command, _commandContextFactory.Invoke());
    }

    public TCommand GetCommand()
    {
        return _command;
    }
}
