/*
 * Keeps one PageObjectUtilityHub per page object on a page, keyed by the object's key, and keeps
 * the PageObjectManager's registrations matching that set. The constructor builds the first set
 * from the page result and registers it without raising events. After that, HandleProjectChanged
 * diffs each new page result against the current hubs. Hubs whose keys remain are reused and
 * updated, hubs are created for new keys, and hubs whose keys are gone are dropped; then the
 * manager is updated and Added and Removed are raised. The hub map is an immutable dictionary that
 * is replaced whole, so enumeration and lookups always see a complete set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// A collection of page object utility hubs.
    /// </summary>
    public sealed class PageObjectUtilityHubCollection
    {
        /// <summary>
        /// Backing data service manged used by the utility hubs.
        /// </summary>
        private readonly DataServiceManager _dataServiceManager;

        /// <summary>
        /// The modifier utilities.
        /// </summary>
        private readonly IModifierUtilities _modifierUtilities;

        /// <summary>
        /// The page object manager.
        /// </summary>
        private readonly PageObjectManager _pageObjectManager;

        /// <summary>
        /// The page tracker.
        /// </summary>
        private readonly PageTracker _pageTracker;

        /// <summary>
        /// The session.
        /// </summary>
        private readonly Session _session;

        /// <summary>
        /// Source for added event.
        /// </summary>
        private EventSource<PageObjectUtilityHubCollection, DataEventArgs<PageObjectUtilityHub>> _added;

        /// <summary>
        /// The page result assosciated with the utilities.
        /// </summary>
        private PageResult _pageResult;

        /// <summary>
        /// Source for removed event.
        /// </summary>
        private EventSource<PageObjectUtilityHubCollection, DataEventArgs<PageObjectUtilityHub>> _removed;

        /// <summary>
        /// Backing utilities.
        /// </summary>
        private ImmutableDictionary<PageObjectKey, PageObjectUtilityHub> _utilities;

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="pageTracker">The page tracker.</param>
        /// <param name="pageResult">The page result.</param>
        /// <param name="pageObjectManager">The page object manager.</param>
        /// <param name="dataServiceManager">The data service manager.</param>
        /// <param name="modifierUtilities">The modifier utilities.</param>
        public PageObjectUtilityHubCollection(Session session,
                                              PageTracker pageTracker,
                                              PageResult pageResult,
                                              PageObjectManager pageObjectManager,
                                              DataServiceManager dataServiceManager,
                                              IModifierUtilities modifierUtilities)
        {
            _session = session ?? throw new ArgumentNullException("session");
            _pageTracker = pageTracker ?? throw new ArgumentNullException("pageTracker");
            _pageObjectManager = pageObjectManager ?? throw new ArgumentNullException("pageObjectManager");
            _dataServiceManager = dataServiceManager ?? throw new ArgumentNullException("dataServiceManager");
            _modifierUtilities = modifierUtilities ?? throw new ArgumentNullException("modifierUtilities");
            _utilities = ImmutableDictionary<PageObjectKey, PageObjectUtilityHub>.Empty;
            // The page result is kept both as the baseline for the next change comparison and as
            // the source of the page used in manager registrations.
            _pageResult = pageResult;

            // This must run last, because it uses the manager and the services assigned above.
            ParseInitialData(pageResult);
        }

        /// <summary>
        /// Raised when a utility has been added.
        /// </summary>
        public IEvent<PageObjectUtilityHubCollection, DataEventArgs<PageObjectUtilityHub>> Added => _added.Get();

        /// <summary>
        /// Raised when a utility has been removed.
        /// </summary>
        public IEvent<PageObjectUtilityHubCollection, DataEventArgs<PageObjectUtilityHub>> Removed => _removed.Get();

        /// <summary>
        /// Creates a utility hub.
        /// </summary>
        /// <param name="pageObjectResult">The page object result.</param>
        private PageObjectUtilityHub CreateUtilityHub(IPageObjectResult pageObjectResult)
        {
            var utilityHub = new PageObjectUtilityHub(pageObjectResult, _dataServiceManager, _modifierUtilities);
            return utilityHub;
        }

        /// <summary>
        /// Parses the initial data.
        /// </summary>
        /// <param name="pageResult">The page result.</param>
        private void ParseInitialData(PageResult pageResult)
        {
            // A builder creates the map in one pass. A duplicate key among the page's objects
            // makes builder.Add throw ArgumentException before anything is registered with the
            // manager.
            ImmutableDictionary<PageObjectKey, PageObjectUtilityHub>.Builder builder = ImmutableDictionary.CreateBuilder<PageObjectKey, PageObjectUtilityHub>();

            foreach (var pageObjectResult in pageResult.Objects)
            {
                var utilityHub = CreateUtilityHub(pageObjectResult);
                builder.Add(pageObjectResult.PageObject.Key, utilityHub);
            }

            _utilities = builder.ToImmutable();

            // Registration starts only once the whole map is built, and no Added event is raised
            // here. A subscriber attached after construction finds the initial hubs only by
            // enumerating.
            foreach (var utilityHub in _utilities.Values)
            {
                _pageObjectManager.AddPageObject(pageResult.Page, utilityHub.PageObject);
            }
        }

        /// <summary>
        /// Returns an enumerator used to iterate the list.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<PageObjectUtilityHub> GetEnumerator()
        {
            // The class does not implement IEnumerable, but this public GetEnumerator still lets
            // foreach walk it. The enumerator works on the snapshot taken at this call, so a later
            // swap of _utilities does not disturb it.
            return _utilities.Values.GetEnumerator();
        }
   
        /// <summary>
        /// Returns a utility hub from a key.
        /// </summary>
        /// <param name="pageObjectKey">The page object key.</param>
        /// <returns>The utility hub.</returns>
        public PageObjectUtilityHub GetUtilityHub(PageObjectKey pageObjectKey)
        {
            // An unknown key throws KeyNotFoundException.
            return _utilities[pageObjectKey]; 
        }

        /// <summary>
        /// Handles project changed.
        /// </summary>
        /// <param name="projectResult">The project result.</param>
        /// <param name="pageResult">The page result.</param>
        internal void HandleProjectChanged(ProjectResult projectResult, PageResult pageResult)
        {
            // If the page data is equal, nothing needs diffing, so hubs, registrations and events
            // are all left untouched.
            if (pageResult.IsDataEqual(_pageResult))
            {
                return;
            }

            ImmutableDictionary<PageObjectKey, PageObjectUtilityHub>.Builder builder = ImmutableDictionary.CreateBuilder<PageObjectKey, PageObjectUtilityHub>();
            var addedHubs = new List<PageObjectUtilityHub>();
            var removedHubs = new List<PageObjectUtilityHub>();

            // For example, with hubs for keys A and B and a new result holding objects B and C:
            // B's hub is reused and given its new result, C gets a new hub in addedHubs, and the
            // loop below finds A missing and puts it in removedHubs.
            foreach (var pageObjectResult in pageResult.Objects)
            {
                if (_utilities.TryGetValue(pageObjectResult.PageObject.Key, out var utilityHub))
                {
                    builder.Add(pageObjectResult.PageObject.Key, utilityHub);
                    // A kept hub is updated inside the loop, so its broadcast happens before the
                    // map swap and before any Added or Removed event.
                    utilityHub.HandleProjectChanged(projectResult, pageResult, pageObjectResult);
                    continue;
                }

                utilityHub = CreateUtilityHub(pageObjectResult);
                builder.Add(pageObjectResult.PageObject.Key, utilityHub);
                addedHubs.Add(utilityHub);
            }

            var newUtilities = builder.ToImmutable();

            // The old map is scanned for keys absent from the new one; only these hubs count as
            // removed.
            foreach (var utility in _utilities)
            {
                if (!newUtilities.ContainsKey(utility.Key))
                {
                    var utilityHub = utility.Value;
                    removedHubs.Add(utilityHub);
                }
            }

            // The new page result and map are stored before any event fires. Handlers that
            // enumerate or call GetUtilityHub therefore see the new set, where removed keys are
            // already gone.
            _pageResult = pageResult;
            _utilities = newUtilities;

            foreach (var utilityHub in removedHubs)
            {
                // Removals run before additions and pass the new page result's page. The manager
                // keys only by object key, so this page is only carried in its event args.
                _pageObjectManager.RemovePageObject(_pageResult.Page, utilityHub.PageObject);
                _removed.Raise(this, new DataEventArgs<PageObjectUtilityHub>(utilityHub));
            }

            foreach (var utilityHub in addedHubs)
            {
                // Each new hub is registered with the manager before Added is raised, so handlers
                // can already look up its page.
                _pageObjectManager.AddPageObject(_pageResult.Page, utilityHub.PageObject);
                _added.Raise(this, new DataEventArgs<PageObjectUtilityHub>(utilityHub));
            }
        }

        /// <summary>
        /// Handles page removing. 
        /// </summary>
        internal void OnPageRemoving()
        {
            // The hub map is left as it is, so the hubs are unregistered and announced as removed
            // but are still listed by this collection.
            foreach (var uitlityHub in _utilities)
            {
                _pageObjectManager.RemovePageObject(_pageResult.Page, uitlityHub.Value.PageObject);
                _removed.Raise(this, new DataEventArgs<PageObjectUtilityHub>(uitlityHub.Value));
            }
        }
    }
}
