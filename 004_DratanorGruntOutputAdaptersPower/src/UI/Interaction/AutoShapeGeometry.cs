/*
 * Picks the outline builder for an auto shape once, from the runtime type of its shape definition,
 * and then hands every geometry request to it. Shapes with adjustment handles receive their
 * definition so the outline can follow the adjustments. Oval and right triangle need only the line
 * weight and rotation. Any type not listed falls back to a plain rectangle outline.
 */
using System;
using System.Windows.Media;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The outline of an auto shape: the geometry of its shape definition where the overlay has
    /// one, else the rectangle of its box (rotated, inflated by the line weight).
    /// </summary>
    public sealed class AutoShapeGeometry : IGeometry
    {
        private readonly IGeometry _geometry;

        public AutoShapeGeometry(IShapeDefinition shapeDefinition, float lineWeight, float rotation)
        {
            if (shapeDefinition == null)
            {
                throw new ArgumentNullException(nameof(shapeDefinition));
            }

            // The first matching arm wins, so a type that derives from one listed earlier is drawn
            // as that earlier shape.
            _geometry = shapeDefinition switch
            {
                Oval => new OvalGeometry(lineWeight, rotation),
                RightTriangle => new RightTriangleGeometry(lineWeight, rotation),
                RoundedRectangle roundedRectangle => new RoundedRectangleGeometry(roundedRectangle, lineWeight, rotation),
                Round1Rectangle round1Rectangle => new Round1RectangleGeometry(round1Rectangle, lineWeight, rotation),
                Round2DiagRectangle round2DiagRectangle => new Round2DiagRectangleGeometry(round2DiagRectangle, lineWeight, rotation),
                Round2SameRectangle round2SameRectangle => new Round2SameRectangleGeometry(round2SameRectangle, lineWeight, rotation),
                Snip1Rectangle snip1Rectangle => new Snip1RectangleGeometry(snip1Rectangle, lineWeight, rotation),
                Snip2DiagRectangle snip2DiagRectangle => new Snip2DiagRectangleGeometry(snip2DiagRectangle, lineWeight, rotation),
                Snip2SameRectangle snip2SameRectangle => new Snip2SameRectangleGeometry(snip2SameRectangle, lineWeight, rotation),
                SnipRoundRectangle snipRoundRectangle => new SnipRoundRectangleGeometry(snipRoundRectangle, lineWeight, rotation),
                IsoscelesTriangle isoscelesTriangle => new IsoscelesTriangleGeometry(isoscelesTriangle, lineWeight, rotation),
                RegularPentagon regularPentagon => new RegularPentagonGeometry(regularPentagon, lineWeight, rotation),
                Trapezoid trapezoid => new TrapezoidGeometry(trapezoid, lineWeight, rotation),
                Frame frame => new FrameGeometry(frame, lineWeight, rotation),
                HalfFrame halfFrame => new HalfFrameGeometry(halfFrame, lineWeight, rotation),
                Chord chord => new ChordGeometry(chord, lineWeight, rotation),
                Pie pie => new PieGeometry(pie, lineWeight, rotation),
                Tear tear => new TearGeometry(tear, lineWeight, rotation),
                RectangularCallout rectangularCallout => new RectangularCalloutGeometry(rectangularCallout, lineWeight, rotation),
                _ => new RectangleGeometry(lineWeight, rotation),
            };
        }

        /// <summary>
        /// Both members only delegate; all the shape-specific work lives in the chosen geometry.
        /// </summary>
        public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage) => _geometry.GetAdjustmentPointGeometry(geometryPackage);

        public Geometry MakeGeometry(GeometryPackage geometryPackage) => _geometry.MakeGeometry(geometryPackage);
    }
}
