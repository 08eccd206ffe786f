/*
 * Contract for asynchronous startup work that is given the WPF Dispatcher it should use.
 */
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Dratanor.Oak.Composition.Initialization
{
    public interface ICoreInitializer
    {
        Task InitializeAsync(Dispatcher dispatcher);
    }
}
