/*
 * Creates an application wrapper that callers can later shut down.
 */
namespace Dratanor.Oak.UI
{
    public interface IWpfApplicationFactory
    {
        IWpfApplication Create();
    }
}
