/*
 * Creates the session binder for a session and its already built project binder.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface ISessionBinderFactory
    {
        SessionBinder Create(ISession session, IProjectBinder projectBinder);
    }
}
