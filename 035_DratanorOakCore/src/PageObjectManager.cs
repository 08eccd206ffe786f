/*
 * Indexes every registered page object by key, keeping two dictionaries in step: one from key to
 * object and one from key to the page that holds it. Objects enter and leave only through the
 * internal add and remove methods. Each of these updates both dictionaries first and then raises
 * the matching event with the page and the object. Lookups read the dictionaries directly, so they
 * always reflect the current registrations.
 */
using System.Collections;
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.EventArguments;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// Keeps track of page objects and the pages they belong to.
    /// </summary>
    public sealed class PageObjectManager
    {
        /// <summary>
        /// Keeps track of objects, so they can easily be accessed from a separate class using their unique key. 
        /// </summary>
        private readonly Dictionary<PageObjectKey, IPageObject> _objects;

        /// <summary>
        /// Keep tracks of which page each object belongs to
        /// </summary>
        private readonly Dictionary<PageObjectKey, Page> _pages;
        /// <summary>
        /// Fires after both dictionaries hold the new key, so handlers can already call GetPage for
        /// it.
        /// </summary>
        private EventSource<PageObjectManager, PageObjectEventArgs> _pageObjectAdded;
        private EventSource<PageObjectManager, PageObjectEventArgs> _pageObjectRemoved;

        /// <summary>
        /// Constructor
        /// </summary>
        public PageObjectManager()
        {
            // Both maps start empty and are only filled by AddPageObject, so every key is always
            // in both or in neither.
            _pages = new Dictionary<PageObjectKey, Page>();
            _objects = new Dictionary<PageObjectKey, IPageObject>();
        }

        /// <summary>
        /// Raised when a page object is added
        /// </summary>
        public IEvent<PageObjectManager, PageObjectEventArgs> PageObjectAdded => _pageObjectAdded.Get();

        /// <summary>
        /// Raised when a page object is removed
        /// </summary>
        public IEvent<PageObjectManager, PageObjectEventArgs> PageObjectRemoved => _pageObjectRemoved.Get();

        /// <summary>
        /// Used by other classes through a friend assembly in order to add objects to the manager
        /// when loading a project.
        /// </summary>
        internal void AddPageObject(Page page, IPageObject pageObject)
        {
            // Dictionary.Add throws ArgumentException for a key that is already registered.
            // Because _pages is written first, a duplicate fails before either dictionary or the
            // event changes.
            _pages.Add(pageObject.Key, page);
            _objects.Add(pageObject.Key, pageObject);
            // The event is raised only after both maps hold the key, so handlers see the object
            // fully registered.
            _pageObjectAdded.Raise(this, new PageObjectEventArgs(page, pageObject));
        }

        /// <summary>
        /// Returns an enumerable of all existing page objects.
        /// </summary>
        public IEnumerable<IPageObject> GetPageObjects()
        {
            // This is the live value collection, not a copy. It reflects later adds and removes,
            // and an add or remove while it is being enumerated makes the enumerator throw
            // InvalidOperationException.
            return _objects.Values;
        }
        

        /// <summary>
        /// Returns the page a page object belongs to.
        /// </summary>
        public Page GetPage(PageObjectKey pageObjectKey)
        {
            // A key that was never added, or was already removed, throws KeyNotFoundException.
            return _pages[pageObjectKey];
        }

        /// <summary>
        /// Used by other classes through a friend assembly in order to remove objects from the manager
        /// when unloading a project and/or page.
        /// </summary>
        internal void RemovePageObject(Page page, IPageObject pageObject)
        {
            // Removing an unknown key leaves both dictionaries unchanged without throwing, yet the
            // removed event below is still raised for it.
            _pages.Remove(pageObject.Key);
            _objects.Remove(pageObject.Key);
            _pageObjectRemoved.Raise(this, new PageObjectEventArgs(page, pageObject));
        }
     
    }
}
