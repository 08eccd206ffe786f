/*
 * Bundles the global UI manager with a window collection built from the session and UI manager
 * factory, so callers reach both through one object; only the global manager is null-checked here.
 */
using System;

namespace Dratanor.Oak.Core
{
    public sealed class DocumentInteractionHub
    {
        private readonly WindowCollection _windows;

        public DocumentInteractionHub(Session session, IGlobalUIManager globalUIManager, IUIManagerFactory uiManagerFactory)
        {
            GlobalUIManager = globalUIManager ?? throw new ArgumentNullException(nameof(globalUIManager));
            _windows = new WindowCollection(session, uiManagerFactory);
        }

        public IGlobalUIManager GlobalUIManager { get; }

        public WindowCollection Windows => _windows;
    }
}
