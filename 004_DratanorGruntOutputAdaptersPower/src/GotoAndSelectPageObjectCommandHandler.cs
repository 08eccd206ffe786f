/*
 * Navigates the active document window to the slide holding a given page object, then selects that
 * object. The page object key is resolved through the result inspector to both the object result
 * and its page. The native finder maps the page key to a slide index, and the view's go-to-slide
 * feature moves there. Any step that finds nothing ends the command silently. The selection is
 * then pushed into the selection pipeline as a process resolved against the pipeline's last
 * result.
 */
using System;
using System.Windows.Threading;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.UI.Commands;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    /// <summary>
    /// Command handler class
    /// </summary>
    public sealed class GotoAndSelectPageObjectCommandHandler : ICommandHandler<GotoAndSelectPageObjectCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly INativeFinder _nativeFinder;
        private readonly IResultInspector _resultInspector;
        private readonly ISelectionPipeline _selectionPipeline;

        /// <summary>
        /// Dependency injection constructor for GotoAndSelectPageObjectCommandHandler.
        /// </summary>
        public GotoAndSelectPageObjectCommandHandler(INativeFinder nativeFinder, IResultInspector resultInspector, ISelectionPipeline selectionPipeline, IDocumentWindow documentWindow)
        {
            _nativeFinder = nativeFinder ?? throw new ArgumentNullException(nameof(nativeFinder));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        /// <summary>
        /// Wraps the object in a selection and resolves a SelectOnlyPageObjectProcess against the
        /// pipeline's LastResult. It then pushes what that returns. LastResult is read when this
        /// runs, which for the deferred call is when the dispatcher gets to it.
        /// </summary>
        private void SelectPageObject(IPageObject pageObject)
        {
            var selection = PageObjectSelectionFactory.Create(pageObject);
            var selectPageObject = new SelectOnlyPageObjectProcess(selection);

            _selectionPipeline.Push(selectPageObject.Resolve(_selectionPipeline.LastResult));
        }

        /// <summary>
        /// Execution logic for GotoAndSelectPageObjectCommand.
        /// </summary>
        public void Execute(GotoAndSelectPageObjectCommand command, ICommandContext ctx)
        {
            // Views without the go-to-slide feature cannot navigate, so the command does nothing
            // in them.
            if (!(_documentWindow.View is IFeatureGotoSlide gotoSlide))
            {
                return;
            }

            var result = _resultInspector.FindPageObjectResult(command.PageObjectKey);
            if (result is null)
            {
                return;
            }

            // The page is looked up separately because its key, not the object's, is what the
            // native finder maps to a slide.
            var page = _resultInspector.FindPage(command.PageObjectKey);
            if (page is null)
            {
                return;
            }

            // PipeNullable yields the found slide's Index, or null when no slide is found, so the
            // cast below only ever sees a real index.
            var slideIndex = _nativeFinder.FindSlide(page.Key)
                .PipeNullable(x => x.Index);

            if (slideIndex is null)
            {
                return;
            }

            gotoSlide.GotoSlide((Int32)slideIndex);

            // In slide sorter view only navigation happens. Elsewhere the selection is queued on
            // the current thread's dispatcher at ContextIdle priority instead of running now, so
            // it runs only after pending higher-priority work there. The result is captured by the
            // closure.
            if (!(_documentWindow.View is ISlideSorterView))
            {
                // Makes it possible to select object in thumbnail
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => SelectPageObject(result.PageObject)), DispatcherPriority.ContextIdle);
            }
        }
    }
}
