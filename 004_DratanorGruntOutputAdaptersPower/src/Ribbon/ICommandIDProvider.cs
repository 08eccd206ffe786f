/*
 * Builds string IDs for commands from a plain identifier, a command instance, or a command type
 * given as a type argument.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
  public interface ICommandIDProvider<TCommand>
  {
    string CreateID(string identifier);

    string CreateID(TCommand blueprint);

    string CreateID<TSpecific>() where TSpecific : TCommand;
  }
}
