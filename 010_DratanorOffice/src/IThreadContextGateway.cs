namespace Dratanor.Office
{
    /// <summary>
    /// Puts the calling thread into the context (such as its DPI awareness) that calls into the host
    /// expect.
    /// </summary>
    public interface IThreadContextGateway
    {
        void SetThreadContext();
    }
}
