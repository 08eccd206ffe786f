using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers
{
    /// <summary>
    /// A manager for color schemes, to be accessed by client code.
    /// </summary>
    [Obsolete("Replace with an observer")]
    public sealed class ColorSchemeManager
    {
        /// <summary>
        /// Represents the name of the group in the color scheme group dropdown in the UI.
        /// </summary>
        public const string CustomGroupName = "Custom schemes";
        /// <summary>
        /// Represents the session of this document manager.
        /// </summary>
        private readonly Session _session;
        /// <summary>
        /// Represents the private event source for the <see cref="ColorSchemesChanged"/> event.
        /// </summary>
        private EventSource<ColorSchemeManager, EventArgs> _colorSchemesChanged;
        /// <summary>
        /// Represents the color schemes available in the current project.
        /// </summary>
        private ImmutableArray<ColorSchemeGroup> _colorSchemes;
        /// <summary>
        /// Represents the listener for events from the session.
        /// </summary>
        private EventListener _listener;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSchemeManager"/> class.
        /// </summary>
        public ColorSchemeManager()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSchemeManager"/> class.
        /// </summary>
        /// <param name="session">The session that this document manager operates under.</param>
        /// <param name="project">A project, from whose color schemes it reads.</param>
        public ColorSchemeManager(Session session, Project project)
        {
            // A null project is not checked here and fails when its color schemes are read.
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _colorSchemes = project.ColorSchemes;
            // The subscription is weak, so this manager does not keep itself alive merely by
            // listening to the session.
            _listener.SubscribeWeak<Session, DataEventArgs<Project>>(_session.ProjectChanged, SessionOnProjectChanged);
        }

        /// <summary>
        /// Gets the color schemes available in the current project.
        /// </summary>
        [Obsolete("You find them in Project")]
        public ImmutableArray<ColorSchemeGroup> ColorSchemes => _colorSchemes;

        /// <summary>
        /// Gets an event that occurs when the <see cref="ColorSchemes"/> change.
        /// </summary>
        [Obsolete("You find them in Project")]
        public IEvent<ColorSchemeManager, EventArgs> ColorSchemesChanged => _colorSchemesChanged.Get();

        /// <summary>
        /// Called when the color schemes change.
        /// </summary>
        /// <param name="sender">The project setting owner.</param>
        /// <param name="args">The event's EventArgs.</param>
        private void OnColorSchemeChanged(Project sender, EventArgs args)
        {
            _colorSchemesChanged.Raise(this, args);
        }

        /// <summary>
        /// Called when the session's project changed.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="args">The event's arguments.</param>
        private void SessionOnProjectChanged(Session sender, DataEventArgs<Project> args)
        {
            // The comparison is by reference on the immutable array, so an unchanged set of
            // schemes raises no event.
            if (_colorSchemes == _session.Project.ColorSchemes)
            {
                return;
            }

            // The schemes are read from the session's current project rather than from the event
            // arguments.
            _colorSchemes = _session.Project.ColorSchemes;
            OnColorSchemeChanged(_session.Project, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the color scheme with the specified color scheme key.
        /// If no scheme with the specified key was found, then null is returned.
        /// </summary>
        /// <param name="key">The key of the scheme to get.</param>
        /// <param name="colorScheme">The found scheme or null.</param>
        /// <returns>Whether a matching color scheme was found.</returns>
        [Obsolete("You find them in Project")]
        public bool TryGetSchemeByKey(Key key, out IColorScheme colorScheme)
        {
            // If no group contains the key, colorScheme stays null and the method returns false.
            colorScheme = null;
            foreach (var scheme in _colorSchemes)
            {
                // SingleOrDefault throws if one group holds two schemes with the same key; the
                // loop stops at the first group that matches.
                colorScheme = scheme.ColorSchemes.Where(x => x.Key.Equals(key)).SingleOrDefault();
                if (colorScheme != null)
                {
                    break;
                }
            }

            return colorScheme != null;
        }
    }
}
