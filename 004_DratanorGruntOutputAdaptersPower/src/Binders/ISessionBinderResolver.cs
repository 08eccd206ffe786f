/*
 * Try-pattern lookup of the session binder for a presentation; the out value is nullable.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface ISessionBinderResolver
    {
        bool TryGetSessionBinder(IPresentation presentation, out ISessionBinder? sessionBinder);
    }
}
