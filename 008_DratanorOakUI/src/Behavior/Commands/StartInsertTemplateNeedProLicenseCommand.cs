/*
 * Carries no data; handling it opens the license upgrade dialog for templates.
 */
namespace Dratanor.Oak.UI.Behavior.Commands
{
    public class StartInsertTemplateNeedProLicenseCommand
    {
        public StartInsertTemplateNeedProLicenseCommand()
        {
        }
    }
}
