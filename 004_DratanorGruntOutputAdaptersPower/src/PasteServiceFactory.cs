/*
 * Holds the runtime settings given at construction and combines them with a caller's UI manager
 * and document window to build each PasteService. A null settings argument throws
 * ArgumentNullException.
 */
using System;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public sealed class PasteServiceFactory : IPasteServiceFactory
    {
        private readonly IRuntimeSettings _runtimeSettings;

        public PasteServiceFactory(IRuntimeSettings runtimeSettings)
        {
            _runtimeSettings = runtimeSettings ?? throw new ArgumentNullException(nameof(runtimeSettings));
        }

        public PasteService Create(IUIManager uiManager, IDocumentWindow documentWindow)
        {
            return new PasteService(uiManager, documentWindow, _runtimeSettings);
        }
    }
}
