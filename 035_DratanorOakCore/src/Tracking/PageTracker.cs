/*
 * Follows one page by its key through the session's project changes, exposing its latest version
 * and raising events when it changes or disappears. On each ProjectChanged it looks the key up in
 * the new document's pages. A missing page raises PageRemoved, a page not equal to the held one
 * replaces it and raises PageChanged, and an equal page is ignored. The session subscription is
 * weak.
 */
using System;
using System.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Tracking
{
    public sealed class PageTracker
    {
        private readonly PageKey _pageKey;
        private readonly Session _session;
        private EventListener _listener;
        private EventSource<PageTracker, DataEventArgs<Page>> _pageChanged;
        private Page _page;
        private EventSource<PageTracker, DataEventArgs<Page>> _pageRemoved;

        public PageTracker(Session session, Page page)
        {
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _page = page ?? throw new ArgumentNullException(nameof(page));
            _pageKey = page.Key;
            _listener.SubscribeWeak<Session, DataEventArgs<Project>>(_session.ProjectChanged, SessionOnProjectChanged);
        }

        public Page Page
        {
            get
            {
                return _page;
            }
        }

        public IEvent<PageTracker, DataEventArgs<Page>> PageChanged
        {
            get
            {
                return _pageChanged.Get();
            }
        }

        public IEvent<PageTracker, DataEventArgs<Page>> PageRemoved
        {
            get
            {
                return _pageRemoved.Get();
            }
        }

        private void SessionOnProjectChanged(Session sender, DataEventArgs<Project> args)
        {
            // The field is cleared after a removal, so tracking stops for good; a page later
            // re-added with the same key is not picked up.
            if (_page == null)
            {
                return;
            }

            var page = args.Value.Document.Pages.Where(x => x.Key == _pageKey).FirstOrDefault();
            if (page == null)
            {
                // Kept before the field is cleared so the event carries the last known page.
                var removedPage = _page;
                _page = null;
                _pageRemoved.Raise(this, new DataEventArgs<Page>(removedPage));
            }
            else if (page.Equals(_page))
            {
                return;
            }
            else
            {
                _page = page;
                _pageChanged.Raise(this, new DataEventArgs<Page>(page));
            }
        }
    }
}
