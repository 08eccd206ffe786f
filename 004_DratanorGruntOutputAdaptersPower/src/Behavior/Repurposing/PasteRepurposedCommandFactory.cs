/*
 * Binds PowerPoint's Paste command to PasteRepurposedOfficeCommand, both as an Office action and
 * as a stateful command handler. Each call creates a new command instance.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;

using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    [UsedImplicitly]
    public sealed class PasteRepurposedCommandFactory : IPowerPointRepurposedCommandHandlerFactory
    {
        public RepurposedCommandID RepurposedCommandId => RepurposedCommandID.Paste;

        public IOfficeAction CreateAction( IOfficeActionFactory buttonActionFactory ) => buttonActionFactory.Create<PasteRepurposedOfficeCommand>( new PasteRepurposedOfficeCommand() );

        public IStatefulCommandHandler CreateHandler( StatefulCommandHandlerFactoryArgs args ) => args.Commands.Bake<PasteRepurposedOfficeCommand>( new PasteRepurposedOfficeCommand() );
    }
}
