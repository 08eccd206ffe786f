/*
 * Carries no data; handling it opens the license upgrade dialog for empty tables.
 */
namespace Dratanor.Oak.UI.Behavior.Commands
{
    public class StartCreateEmptyTableNeedProLicenseCommand
    {
        public StartCreateEmptyTableNeedProLicenseCommand()
        {
        }
    }
}
