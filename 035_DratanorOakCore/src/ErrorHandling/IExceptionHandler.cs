namespace Dratanor.Oak.Core.ErrorHandling;

/// <summary>
/// Deals with an exception no caller handled.
/// </summary>
public interface IExceptionHandler
{
}
