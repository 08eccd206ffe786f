/*
 * Removes a modifier from the page object that owns it and cleans up what depended on it. If the
 * modifier provides a plot definition, every page object that references that definition is
 * removed as well. Legends on the owner's page that are linked to the owner but whose modifier is
 * gone are then dropped. All changes to the owner's page build up in newPage and are written once
 * at the end. Other pages are written into the project as each reference is handled, and
 * pendingPages tracks the latest version of each one.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    /// <summary>
    /// This process deletes a <see cref="IModifier"/>.  If the modifier was referenced by a legend that legend will also be deleted.
    /// </summary>
    public sealed class DeleteModifierProcess : IProjectProcess
    {
        readonly ModifierKey _modifierKey;


        /// <summary>
        /// Constructs the process
        /// </summary>
        /// <param name="modifierKey">Key of the modifier to delete.</param>
        public DeleteModifierProcess(ModifierKey modifierKey)
        {
            _modifierKey = modifierKey;
        }

        /// <summary>
        /// This loops over the original page.Objects while removing from the separate
        /// updatedObjects copy, so the collection being looped over never changes.
        /// </summary>
        Page RemoveLegacyLegends(Page page, IModifiablePageObject pageObject)
        {
            var updatedObjects = page.Objects;

            foreach (IPageObject page_object in page.Objects)
            {
                if (!ShouldKeep(page_object, pageObject))
                {
                    updatedObjects = updatedObjects.Remove(page_object);
                }
            }
            return page.WithObjects(updatedObjects);
        }

        /// <summary>
        /// A legend linked to the given object is kept only while that object still has the
        /// legend's modifier. Every other object, including legends linked elsewhere, is kept.
        /// </summary>
        bool ShouldKeep(IPageObject pObject, IModifiablePageObject linkedPageObject)
        {
            if (pObject is LegendObject legend && legend.LinkedPageObjectKey == linkedPageObject.Key)
                return linkedPageObject.FindModifier(legend.ModifierKey).HasValue;
            return true;
        }

        /// <inheritdoc />
        public Project ProcessProject(Project project)
        {
            var modifierFindResult = project.FindModifier(_modifierKey);
            if (!modifierFindResult.HasValue)
                return project;
            var modifier = modifierFindResult.Value.Result;

            var pageFindResult = modifierFindResult.Value.FindParent<Page>();
            var modifiablePageObjectFindResult = modifierFindResult.Value.FindParent<IModifiablePageObject>();
            // The process needs both a page and an owning object. A modifier found outside either
            // one leaves the project unchanged.
            if (!pageFindResult.HasValue || !modifiablePageObjectFindResult.HasValue)
                return project;

            var modifiablePageObject = modifiablePageObjectFindResult.Value;
            var oldPage = pageFindResult.Value;
            // Remove is given a one-key set, so only this modifier is taken out of the owner's
            // modifiers.
            var updatedModifiers = modifiablePageObject.Modifiers.Remove(ImmutableHashSet.Create(_modifierKey));
            var newModifiablePageObject = modifiablePageObject.WithModifiers(updatedModifiers);
            var newPage = oldPage.WithObjects(oldPage.Objects.Replace(modifiablePageObject, newModifiablePageObject));

            if (modifier is IPlotDefinitionProvider provider)
            {
                var pendingPages = new Dictionary<Page, Page>();
                foreach (FindResult<IPlotDefinitionReference> findResult in project.FindPlotDefinitionReferences(provider.PlotDefinition.Key))
                {
                    var parent = findResult.FindParent<IPageObject>();
                    if (parent.HasValue)
                    {
                        var parentPage = findResult.FindParent<Page>();
                        if (parentPage.HasValue)
                        {
                            // The owner's page is never written through project inside this loop.
                            // Its removals go into newPage so they merge with the removed
                            // modifier.
                            if (oldPage == parentPage.Value)
                            {
                                // We're deleting the parent of the reference, if the parent page is the page we're already modifying we run the risk of 
                                // overwriting the changes we've already made (e.g. deleting the chart modifier) so we use a different variable 
                                // to keep track.
                                newPage = newPage.WithObjects(newPage.Objects.Remove(parent.Value));
                            }
                            else
                            {
                                // pendingPages maps each original page to its latest edited
                                // version. Suppose two references sit on page P: the first removes
                                // A and stores P→P1, replacing P with P1 in the document. The
                                // second starts from P1, removes B to get P2, and replaces P1 with
                                // P2.
                                var currentPage = pendingPages.TryGetValue(parentPage.Value, out var pending) ? pending : parentPage.Value;
                                var updatedPage = currentPage.WithObjects(currentPage.Objects.Remove(parent.Value));
                                pendingPages[parentPage.Value] = updatedPage;
                                var updatedDocument = project.Document.WithPages(project.Document.Pages.Replace(currentPage, updatedPage));
                                project = project.WithDocument(updatedDocument);
                            }
                        }
                    }
                }
            }

            // newModifiablePageObject no longer has the deleted modifier, so legends linked to it
            // for that modifier are removed here.
            var updatedPages = RemoveLegacyLegends(newPage, newModifiablePageObject);
            // oldPage is still in the document at this point, because the loop only writes pages
            // other than oldPage.
            var updatedDoc = project.Document.WithPages(project.Document.Pages.Replace(oldPage, updatedPages));
            project = project.WithDocument(updatedDoc);

            return project;
        }
    }
}
