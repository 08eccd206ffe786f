/*
 * Factory that creates a UI manager for a given session.
 */
namespace Dratanor.Oak.Core
{
    public interface IUIManagerFactory
    {
        IUIManager Create(ISession session);
    }
}
