namespace Dratanor.Oak.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using Dratanor.Library.Serializable.References;

    /// <summary>
    /// The windows that show one session. Each window adds itself when it is built and is removed
    /// when it closes.
    /// </summary>
    public sealed class WindowCollection : IWindowCollection
    {
        private ImmutableList<IWindow> _windows = ImmutableList<IWindow>.Empty;

        public WindowCollection(Session session, IUIManagerFactory uiManagerFactory)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));
            if (uiManagerFactory == null) throw new ArgumentNullException(nameof(uiManagerFactory));
        }

        /// <summary>
        /// Adding a window that is already in the collection leaves it there once.
        /// </summary>
        public void AddWindow(IWindow window)
        {
            if (window == null) throw new ArgumentNullException(nameof(window));

            if (!_windows.Contains(window))
            {
                _windows = _windows.Add(window);
            }
        }

        public IEnumerator<IWindow> GetEnumerator()
        {
            return _windows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void RemoveWindow(IWindow window)
        {
            _windows = _windows.Remove(window);
        }

        public bool TryGetByKey(Key key, out IWindow window)
        {
            window = _windows.FirstOrDefault(x => x.Key == key);
            return window != null;
        }
    }
}
