namespace Dratanor.Excel.Augmentation.Session
{
    /// <summary>
    /// A session over an Excel that was already running; ending it releases the wrappers and
    /// leaves Excel open.
    /// </summary>
    internal sealed class SimpleApplicationSession : IExcelSession
    {
        private readonly IApplication _application;

        public SimpleApplicationSession(IApplication application) => _application = application;

        public IApplication GetApplication() => _application;

        public void Dispose() => _application.Dispose();
    }
}
