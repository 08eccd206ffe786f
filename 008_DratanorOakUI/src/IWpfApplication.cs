/*
 * Wraps an application that can be shut down through one call.
 */
namespace Dratanor.Oak.UI
{
    public interface IWpfApplication
    {
        void Shutdown();
    }
}
