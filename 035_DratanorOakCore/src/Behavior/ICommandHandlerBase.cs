namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// The service type every handler of a command is registered and resolved as, synchronous or not.
    /// </summary>
    public interface ICommandHandlerBase<TCommand, TCommandContext>
    {
    }
}
