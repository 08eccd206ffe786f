/*
 * Creates stateful command handler containers through a single Create method.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public interface IStatefulCommandHandlerContainerFactory
    {
        IStatefulCommandHandlerContainer Create();
    }
}
