namespace Dratanor.Office.Augmentation.Threading
{
    /// <summary>
    /// Builds a message filter that hands busy-server decisions to the given handler.
    /// </summary>
    public interface IOleMessageFilterFactory
    {
        IOleMessageFilter Create(IServerBusyHandler retryHandler);
    }
}
