using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Elements.Primitives;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   /// <summary>
   /// Reads and writes the text margins of the selected text frames, in points.
   /// </summary>
   public interface IMarginEditService
   {
      float HorizontalDefault { get; }
      float VerticalDefault { get; }

      /// <summary>
      /// Raised after each selection change with the margins of the new selection, or null when
      /// it holds no text frame.
      /// </summary>
      IEvent<IMarginEditService, DataEventArgs<Thickness?>> MarginsChanged { get; }

      Thickness? GetMargin();
      float GetSmallestMargin();
      void SetBottomMargin(float v);
      void SetLeftMargin(float v);
      void SetRightMargin(float v);
      void SetTopMargin(float v);
   }
}
