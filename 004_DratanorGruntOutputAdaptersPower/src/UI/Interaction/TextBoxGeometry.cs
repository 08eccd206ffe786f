/*
 * Supplies the geometry for a text box by passing MakeGeometry through to the auto-shape geometry
 * it wraps, and offers no adjustment handles. Both constructor arguments are required.
 */
using System;
using System.Windows.Media;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   public class TextBoxGeometry : IGeometry
   {
      private readonly IGeometry _autoShapeGeometry;
      private readonly ITextBox _textBox;

      public TextBoxGeometry(ITextBox textBox, IGeometry autoShapeGeometry)
      {
         _textBox = textBox ?? throw new ArgumentNullException(nameof(textBox));
         _autoShapeGeometry = autoShapeGeometry ?? throw new ArgumentNullException(nameof(autoShapeGeometry));
      }

      public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         return Geometry.Empty;
      }

      public Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
         // The outline is the wrapped shape's own geometry, built from the same package.
         return _autoShapeGeometry.MakeGeometry(geometryPackage);
      }
   }
}
