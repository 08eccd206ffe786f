/*
 * Receives a result of type TResult through a single Handle call.
 */
namespace Dratanor.Oak.Core.Processes
{
  public interface IResultHandler<TResult>
  {
    void Handle(TResult result);
  }
}
