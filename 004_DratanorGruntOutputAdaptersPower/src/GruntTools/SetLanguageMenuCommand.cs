/*
 * Empty command sent by the Set Language menu button; its handler ignores it.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   
   public sealed class SetLanguageMenuCommand
   {
   }
}
