namespace Dratanor.Office.Augmentation
{
    /// <summary>
    /// Leaves the calling thread's context as it is.
    /// </summary>
    public sealed class PassThroughThreadContextGateway : IThreadContextGateway
    {
        public void SetThreadContext()
        {
        }
    }
}
