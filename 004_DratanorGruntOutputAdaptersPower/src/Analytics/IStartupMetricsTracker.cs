/*
 * Declares asynchronous analytics hooks that report product usage and the PowerPoint version found
 * at startup.
 */
using System.Threading.Tasks;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics
{
    public interface IStartupMetricsTracker
    {
        Task SendGruntUsageEvent();

        Task SendPowerPointStartupEvent(PowerPointVersion powerPointVersion);
    }
}
