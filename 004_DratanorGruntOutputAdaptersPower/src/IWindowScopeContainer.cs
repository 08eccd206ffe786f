/*
 * Resolves a service of type T from a window's scope.
 */
using System.Runtime.CompilerServices;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IWindowScopeContainer
    {
        T Get<T>();
    }
}
