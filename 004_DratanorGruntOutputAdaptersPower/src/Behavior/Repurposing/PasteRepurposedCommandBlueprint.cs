/*
 * Ties the Office Paste command ID to a handler factory: each CreateHandler call builds a fresh
 * PasteRepurposedOfficeCommand and returns the handler that args.Commands.Bake makes from it.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
  public sealed class PasteRepurposedCommandBlueprint : IPowerPointRepurposedCommandHandlerBlueprint, IStatefulCommandHandlerFactory
  {
    public Office.Primitives.RepurposedCommandID RepurposedCommandId => Office.Primitives.RepurposedCommandID.Paste;

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
    {
      PasteRepurposedOfficeCommand command = new PasteRepurposedOfficeCommand();

      return args.Commands.Bake(command);
    }
  }
}
