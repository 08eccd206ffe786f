/*
 * Carries no data; handling it opens the license upgrade dialog for data connections.
 */
namespace Dratanor.Oak.UI.Behavior.Commands
{
    public sealed class ShowDataConnectionsNeedProLicensCommand
    {
        public ShowDataConnectionsNeedProLicensCommand()
        {
        }
    }
}
