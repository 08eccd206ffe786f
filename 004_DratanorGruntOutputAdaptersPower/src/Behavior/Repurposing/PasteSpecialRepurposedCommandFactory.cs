/*
 * Maps PowerPoint's Paste Special command to an action that runs
 * ShowPasteSpecialRepurposedOfficeCommand, whose handler opens the floating paste special panel.
 */
using JetBrains.Annotations;

using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    [UsedImplicitly]
    public sealed class PasteSpecialRepurposedCommandFactory : IPowerPointRepurposedCommandHandlerFactory
    {
        public RepurposedCommandID RepurposedCommandId => RepurposedCommandID.PasteSpecial;

        public IOfficeAction CreateAction( IOfficeActionFactory buttonActionFactory ) => buttonActionFactory.Create<ShowPasteSpecialRepurposedOfficeCommand>( new ShowPasteSpecialRepurposedOfficeCommand() );
    }
}
