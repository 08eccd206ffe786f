/*
 * Extends the general command context with a read-only document window that implementing contexts
 * must supply.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   public interface IPowerPointCommandContext : ICommandContext
   {
      IDocumentWindow DocumentWindow { get; }
   }
}
