namespace Dratanor.Oak.Core.ErrorHandling;

/// <summary>
/// Hands out the exception handlers that an error is offered to.
/// </summary>
public interface IExceptionHandlerContainerFactory
{
}
