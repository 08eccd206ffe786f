namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   /// <summary>
   /// An alignment line shown on the slide: a <see cref="HorizontalGuideline"/> or a
   /// <see cref="VerticalGuideline"/>.
   /// </summary>
   public interface IGuideline
   {
   }
}
