/*
 * Sends out one result of type TResult per Broadcast call.
 */
namespace Dratanor.Oak.Core.Processes;

public interface IResultBroadcaster<TResult>
{
    void Broadcast(TResult result);
}
