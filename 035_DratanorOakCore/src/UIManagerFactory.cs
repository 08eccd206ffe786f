namespace Dratanor.Oak.Core
{
    using System;
    using Dratanor.Logging;

    /// <summary>
    /// Builds a UI manager for each window the host opens on a session.
    /// </summary>
    public sealed class UIManagerFactory : IUIManagerFactory
    {
        private readonly ILogger _logger;

        public UIManagerFactory(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public IUIManager Create(ISession session)
        {
            return new UIManager(session, _logger);
        }
    }
}
