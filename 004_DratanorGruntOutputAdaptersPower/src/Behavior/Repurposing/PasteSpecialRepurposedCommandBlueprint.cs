/*
 * Ties the Office Paste Special command ID to a handler factory: each CreateHandler call builds a
 * new ShowPasteSpecialRepurposedOfficeCommand and returns the handler baked from it by
 * args.Commands.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
  public sealed class PasteSpecialRepurposedCommandBlueprint : IPowerPointRepurposedCommandHandlerBlueprint, IStatefulCommandHandlerFactory
  {
    public Office.Primitives.RepurposedCommandID RepurposedCommandId => Office.Primitives.RepurposedCommandID.PasteSpecial;

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
    {
      ShowPasteSpecialRepurposedOfficeCommand command = new ShowPasteSpecialRepurposedOfficeCommand();

      return args.Commands.Bake(command);
    }
  }
}
