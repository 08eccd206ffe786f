/*
 * Duplicates a mixed set of native shapes and page objects as one history step. Execute returns
 * early on empty input, then clears the page object selection. Native shapes are duplicated
 * through the active slide's shape range, and each copy is moved to its entry's bounds. Each page
 * object is then cloned with a fresh identity and a copied data service, and inserted on its
 * source's page at the entry's bounds. All new page objects are selected together at the end.
 * Deselecting first means that final selection holds only the copies.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.UI.Controls;
using Dratanor.PowerPoint.Augmentation;
using ILogger = Dratanor.Logging.Logger;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public sealed class DuplicateSlideObjectsHistoryCommandHandler : IHistoryCommandHandler<DuplicateSlideObjectsHistoryCommand>
    {
        /// <summary>
        /// Deselects grunt objects so inserting a new one isn't visting the originally selected ones too
        /// </summary>
        /// <param name="ctx"></param>
        private void DeselectGruntObjects(IHistoryCommandContext ctx)
        {
            // This runs through ctx.Run, like the insert and select processes later in this
            // handler.
            ctx.Run(new DeselectAllPageObjectsProcess());
        }

        /// <summary>
        /// Inserts new page objects copied from the old ones
        /// </summary>
        /// <param name="command"></param>
        /// <param name="ctx"></param>
        private void DuplicateGruntObjects(
            DuplicateSlideObjectsHistoryCommand command,
            IHistoryCommandContext ctx)
        {
            var project = command.Project;

            // Only page object entries are handled here; native entries are taken by
            // DuplicateNativeShapes.
            var pageObjectBoundsRepresentations = command.Input.OfType<PageObjectBoundsRepresentation>()
                .ToImmutableArray();

            // With no page object entries, no insert or select process runs at all.
            if (pageObjectBoundsRepresentations.Length == 0)
            {
                return;
            }

            // The capacity equals the entry count, which MoveToImmutable requires. Each loop
            // iteration either adds exactly one object or throws, so the counts match.
            var b = ImmutableArray.CreateBuilder<IPageObject>(pageObjectBoundsRepresentations.Length);

            foreach (var pageObjectBoundsRepresentation in pageObjectBoundsRepresentations)
            {
                var findResult = project.GetPageObject(pageObjectBoundsRepresentation.PageObjectKey);
                var pageObject = findResult.Result;
                // The parent page supplies the key that decides where the copy is inserted.
                var parentPageMaybe = findResult.FindParent<Page>();

                if (!parentPageMaybe.HasValue)
                {
                    // This stops the loop partway. Objects from earlier iterations have already
                    // been run through InsertPageObjectProcess.
                    throw new InvalidOperationException("Could not find a page");
                }

                var parentPageKey = parentPageMaybe.Value.Key;
                // The copy goes on the same page as its source, but at the bounds carried by the
                // input rather than the source's own position.
                var newPageObject = DuplicatePageObject(pageObject, project, parentPageKey, pageObjectBoundsRepresentation.Bounds, ctx);
                b.Add(newPageObject);
            }

            // Once we're done building page objects, select them all (builds up selection, instead of single-select which we did before, this way we have multi-select of duplicated page objects)
            ctx.Run(new SelectPageObjectsProcess(b.MoveToImmutable()));
        }

        /// <summary>
        /// Inserts new pasted shapes
        /// </summary>
        /// <param name="command"></param>
        /// <param name="ctx"></param>
        private void DuplicateNativeShapes(
            DuplicateSlideObjectsHistoryCommand command,
            IHistoryCommandContext ctx)
        {
            // Only native entries are handled here; page object entries are left to
            // DuplicateGruntObjects.
            var shapes = command.Input.OfType<NativeBoundsRepresentation>().ToImmutableArray();

            if (shapes.Length == 0)
            {
                return;
            }

            var activeSlide = command.DocumentWindow.ActiveSlide;
            // A missing active slide is logged rather than thrown, so Execute still goes on to
            // duplicate page objects.
            if (activeSlide == null)
            {
                ILogger.Log(new InvalidOperationException("Tried to duplicate shapes without an active slide"));
                return;
            }

            // Entries are sorted by z-order, and objects without IFeatureZOrder count as 0.
            // OrderBy is stable, so ties keep input order. For example, positions 3, 1 and none
            // sort as none, 1, 3.
            var orderBy = shapes.OrderBy(i => i.Object is IFeatureZOrder featureZOrder ? featureZOrder.ZOrderPosition : 0).ToImmutableArray();
            var objects = orderBy.Select(i => i.Object).ToImmutableArray();
            using (var range = activeSlide.Shapes.Range(objects))
            using (var duplicates = range.Duplicate())
            {
                // duplicates[i] is paired with orderBy[i], so each copy takes the bounds of the
                // entry at the same index in the sorted array.
                for (var i = 0; i < duplicates.Count; i++)
                {
                    var newShape = duplicates[i];
                    var bounds = orderBy[i].Bounds;
                    // Bounds are cast to float, and only left and top are applied; the copy keeps
                    // the size produced by Duplicate.
                    newShape.SetPosition((float)bounds.Left, (float)bounds.Top);
                }

                // The duplicated shapes are selected before the range objects are disposed.
                duplicates.Select();
            }
        }

        /// <summary>
        /// Clone a page object and insert copied data
        /// </summary>
        /// <param name="source"></param>
        /// <param name="project"></param>
        /// <param name="pageKey"></param>
        /// <param name="bounds"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private IPageObject DuplicatePageObject(
            IPageObject source,
            Project project,
            PageKey pageKey,
            Rectangle bounds,
            IHistoryCommandContext ctx)
        {
            IPageObject pageObject;
            Maybe<IDataService> maybeService;

            // The object is deep-copied with new identity, so it does not collide with the source.
            pageObject = DeepUnique.PageObject(source);

            (pageObject, maybeService) = pageObject.CloneDataServiceFrom(source, project);

            // The source's position definition is replaced by a custom one built from the input
            // bounds.
            pageObject = pageObject.WithPosition(CustomPositionDefinition.Create(bounds));

            // The possibly empty data service is inserted together with the object onto the given
            // page.
            ctx.Run(new InsertPageObjectProcess(pageKey, pageObject, maybeService));

            // The object is returned exactly as inserted, so the caller can select the same
            // instance.
            return pageObject;
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="ctx">The context.</param>
        public void Execute(DuplicateSlideObjectsHistoryCommand command, Oak.Core.Behavior.IHistoryCommandContext ctx)
        {
            // Empty input opens no history step and leaves the selection untouched.
            if (command.Input.Length == 0)
            {
                return;
            }

            // One step covers both the deselection and every duplicate inserted below.
            ctx.EnsureHistoryStep();
            DeselectGruntObjects(ctx);
            // Native shapes are duplicated before page objects, so the page object selection
            // process is the last to run.
            DuplicateNativeShapes(command, ctx);
            DuplicateGruntObjects(command, ctx);
        }
    }
}
