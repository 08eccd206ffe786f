/*
 * Builds a ribbon button manager over a given stateful command handler container.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
   public interface IRibbonButtonManagerFactory
   {
      IRibbonButtonManager Create(IStatefulCommandHandlerContainer container);
   }
}
