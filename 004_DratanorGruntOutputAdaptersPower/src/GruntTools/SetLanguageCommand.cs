/*
 * Immutable command holding the proofing language that SetLanguageCommandHandler sets on the whole
 * presentation.
 */
using Dratanor.Office.Augmentation;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   
   public sealed class SetLanguageCommand
   {
      public SetLanguageCommand(Language language)
      {
         Language = language;
      }
      
      public Language Language { get; }
   }
}
