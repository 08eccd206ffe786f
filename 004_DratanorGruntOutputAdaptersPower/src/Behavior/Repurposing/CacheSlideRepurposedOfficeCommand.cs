using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services.Caching;
using Dratanor.Oak.Core;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    /// <summary>
    /// Caches all grunt page objects on the selected slides for Cut/Copy
    /// </summary>
    public class CacheSlideRepurposedOfficeCommand : IRepurposedOfficeCommand
    {
        private readonly IBinderResolver _binderResolver;
        private readonly CutCopyCacheService _cacheService;
        private readonly DocumentUtilityHub _documentUtilities;
        private readonly IDocumentWindow _documentWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheSlideRepurposedOfficeCommand"/> class.
        /// </summary>
        /// <param name="cacheService">The cache service.</param>
        /// <param name="documentUtilities">The document utilities.</param>
        /// <param name="binderResolver">The binder resolver.</param>
        /// <param name="documentWindow">The document window.</param>
        /// <exception cref="ArgumentNullException">
        /// cacheService
        /// or
        /// documentUtilities
        /// or
        /// binderResolver
        /// or
        /// documentWindow
        /// </exception>
        private CacheSlideRepurposedOfficeCommand(CutCopyCacheService cacheService,
            DocumentUtilityHub documentUtilities,
            IBinderResolver binderResolver,
            IDocumentWindow documentWindow)
        {
            // Every dependency is required. The constructor is private, so instances come only
            // through Factory.
            _cacheService = cacheService ?? throw new ArgumentNullException(nameof(cacheService));
            _documentUtilities = documentUtilities ?? throw new ArgumentNullException(nameof(documentUtilities));
            _binderResolver = binderResolver ?? throw new ArgumentNullException(nameof(binderResolver));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="cancelDefault">if set to <c>true</c> the 
        /// PowerPoint UI actions will be skipped.</param>
        public void Execute(out bool cancelDefault)
        {
            // Cache page objects
            var cacheService = _cacheService;
            var documentUtilities = _documentUtilities;
            var binderResolver = _binderResolver;
            var selection = _documentWindow.Selection;

            // A single or multiple slide selection refreshes the cache. Any other selection,
            // including none, clears it, so stale page objects are never pasted.
            switch (selection)
            {
                case null:
                    cacheService.ClearCache();
                    break;
                case ISingleSlideSelection slideSelection:
                    cacheService.CacheSlidePageObjects(slideSelection.Slide, documentUtilities, binderResolver);
                    break;
                case IMultipleSlidesSelection slidesSelection:
                    cacheService.CacheSlidesPageObjects(slidesSelection.Slides, documentUtilities, binderResolver);
                    break;
                default:
                    cacheService.ClearCache();
                    break;
            }

            // The host's own cut or copy always proceeds after caching.
            cancelDefault = default;
        }

        /// <summary>
        /// Factory for class
        /// </summary>
        /// <seealso cref="Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing.IRepurposedOfficeCommandFactory" />
        public class Factory : IRepurposedOfficeCommandFactory
        {
            /// <summary>
            /// Creates the inner command.
            /// </summary>
            /// <param name="uiManager">The user interface manager.</param>
            /// <param name="outputAdapter">The output adapter.</param>
            /// <param name="documentWindow">The document window.</param>
            /// <returns></returns>
            /// <exception cref="InvalidOperationException">Could not find a window binder for the document window</exception>
            public IRepurposedOfficeCommand CreateCommand(
                IUIManager uiManager,
                PowerPointAdapter outputAdapter,
                IDocumentWindow documentWindow)
            {

                // A window without a binder cannot resolve page objects, so creation fails here
                // rather than at execute time.
                if (!outputAdapter.SessionBinderManager.TryFindWindow(documentWindow, out var binder))
                {
                    throw new InvalidOperationException("Could not find a window binder for the document window");
                }

                var binderResolver = binder.BinderResolver;

                var repurposedOfficeCommand = new CacheSlideRepurposedOfficeCommand(
                    outputAdapter.GruntObjectCacheService.CutCopyCacheService,
                    uiManager.Session.ManagerHub,
                    binderResolver,
                    documentWindow);

                // The returned command is wrapped in progress recording. The licence check is not
                // applied here.
                var repurposedOfficeCommandProgressDecorator = new RepurposedOfficeCommandProgressDecorator(
                    repurposedOfficeCommand,
                    uiManager.ProgressRecorder);

                return repurposedOfficeCommandProgressDecorator;
            }
        }
    }
}
