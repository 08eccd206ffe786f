/*
 * Bundles the inputs one geometry build needs: the shape's bounding box, its selection state, flip
 * flags, scale and gizmo sizes. The constructor sets every value once and the properties are
 * getter-only, so a package cannot change after it is created. The geometry classes here read
 * BoundingBox, ResizeGizmoSize and SelectionState from it.
 */
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   public struct GeometryPackage
   {
      public GeometryPackage(Rect boundingBox, ObjectSelectionState selectionState,
                             bool horizontalFlip, bool verticalFlip, double scale,
                             double rotationGizmoSize, double rotationGizmoPosition,
                             double resizeGizmoSize)
      {
         BoundingBox = boundingBox;
         HorizontalFlip = horizontalFlip;
         VerticalFlip = verticalFlip;
         Scale = scale;
         RotationGizmoSize = rotationGizmoSize;
         RotationGizmoPosition = rotationGizmoPosition;
         ResizeGizmoSize = resizeGizmoSize;
         SelectionState = selectionState;
      }

      public Geometry CreateAdjustmentPointGeometry(double x, double y)
      {
         // ResizeGizmoSize is used as both radii, so the handle is a circle with diameter 2 ×
         // ResizeGizmoSize centred on (x, y). For example, size 4 at (10, 20) spans x 6..14.
         return new EllipseGeometry(new Point(x, y), ResizeGizmoSize, ResizeGizmoSize);
      }

      public Rect BoundingBox { get; }

      public bool HorizontalFlip { get; }

      public double ResizeGizmoSize { get; }

      public double RotationGizmoPosition { get; }

      public double RotationGizmoSize { get; }

      public double Scale { get; }

      public ObjectSelectionState SelectionState { get; }

      public bool VerticalFlip { get; }
   }
}
