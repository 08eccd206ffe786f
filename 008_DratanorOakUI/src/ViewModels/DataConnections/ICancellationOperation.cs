/*
 * Represents an operation that callers can cancel through a single Cancel call.
 */
namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public interface ICancellationOperation
    {
        void Cancel();
    }
}
