/*
 * Contract for building an IStatefulCommandHandler from a StatefulCommandHandlerFactoryArgs
 * bundle.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   public interface IStatefulCommandHandlerFactory
   {
      IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args);
   }
}
