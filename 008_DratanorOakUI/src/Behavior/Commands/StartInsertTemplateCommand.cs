/*
 * Carries no data; handling it opens the floating template-insertion view.
 */
namespace Dratanor.Oak.UI.Behavior.Commands
{
    public sealed class StartInsertTemplateCommand
    {
        public StartInsertTemplateCommand()
        {
        }
    }
}
