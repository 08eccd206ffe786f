/*
 * Preloader for the PowerPoint adapter whose Load does nothing.
 */
using Dratanor.Library;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    internal class PowerPointDependencyPreLoader : DependencyPreloader
    {
        public override void Load()
        {
        }
    }
}
