/*
 * Builds session binders from the two factories it is given. Both are checked for null once, at
 * construction, so Create only passes them on together with the session and project binder.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public sealed class SessionBinderFactory : ISessionBinderFactory
    {
        private readonly IWindowBinderFactory _windowBinderFactory;
        private readonly IProjectLocationResolverFactory _projectLocationResolverFactory;

        public SessionBinderFactory(IWindowBinderFactory windowBinderFactory, IProjectLocationResolverFactory projectLocationResolverFactory)
        {
            _windowBinderFactory = windowBinderFactory ?? throw new ArgumentNullException(nameof(windowBinderFactory));
            _projectLocationResolverFactory = projectLocationResolverFactory ?? throw new ArgumentNullException(nameof(projectLocationResolverFactory));
        }

        /// <summary>
        /// Each call returns a new SessionBinder that takes ownership of projectBinder and disposes
        /// it along with itself.
        /// </summary>
        public SessionBinder Create(ISession session, IProjectBinder projectBinder) =>
            new SessionBinder(session, projectBinder, _windowBinderFactory, _projectLocationResolverFactory);
    }
}
