/*
 * Carries no data; handling it opens the license upgrade dialog for creating charts.
 */
namespace Dratanor.Oak.UI.Behavior.Commands
{
    public class StartCreateChartObjectNeedProLicenseCommand
    {
        public StartCreateChartObjectNeedProLicenseCommand()
        {
        }
    }
}
