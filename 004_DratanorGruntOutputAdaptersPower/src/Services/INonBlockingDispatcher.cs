/*
 * Returns a WPF dispatcher wrapped in Maybe, so its absence can be represented.
 */
using System.Windows.Threading;
using Dratanor.Foundation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public interface INonBlockingDispatcher
    {
        Maybe<Dispatcher> GetDispatcher();
    }
}
