/*
 * Ties a repurposed command ID to the Office action that is built for it from a supplied action
 * factory.
 */
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    public interface IPowerPointRepurposedCommandHandlerFactory
    {
        RepurposedCommandID RepurposedCommandId { get; }

        IOfficeAction CreateAction(IOfficeActionFactory buttonActionFactory);
    }
}
