/*
 * Chooses between embedding fetched data and keeping it behind its Excel data service.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    public enum DataServiceEmbedState
    {
        Keep,
        Embed
    }
}
