/*
 * Selects every shape on the active slide that resembles the single selected shape in the ways the
 * ShapeSelectionTrait flags request. SelectShapes takes the sample from a single-shape selection,
 * tests each slide shape with IsSameShape and replaces the selection with the matches. IsSameShape
 * checks the requested flags in turn and rejects on the first mismatch. The flags therefore
 * combine as AND, and with no flags set every shape matches. Outline comparison is split over
 * HaveSameOutlines overloads, which let a placeholder be judged by its contained object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectSimilarShapesService
    {
        public SelectSimilarShapesService(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException( nameof( documentWindow ) );
        }

        public void SelectShapes(ShapeSelectionTrait trait)
        {
            // With no active slide, or with a selection that is not exactly one shape, the method
            // returns and leaves the selection unchanged.
            if (_documentWindow.ActiveSlide == null) { return; }

            var shapeCollection = _documentWindow.ActiveSlide.Shapes;
            var selection = _documentWindow.Selection;
            var sample = (selection as ISingleShapeSelection);

            if (sample != null)
            {
                var selectedShape = sample.Shape;
                var similarShapes = new List<IObject>();

                foreach (IObject shape in (IEnumerable<IObject>)shapeCollection)
                {
                    if (IsSameShape(shape, selectedShape, trait))
                    {
                        similarShapes.Add( shape );
                    }
                }

                var toSelect = similarShapes.ToArray();
                // The sample always passes IsSameShape, so it stays in the new selection.
                _documentWindow.Select(toSelect);
            }
        }

        private bool HaveSameOutlines(IFeatureLine featureLine, IFeatureLine other)
        {
            // Color, dash style and thickness must all be exactly equal. Unlike size, thickness
            // gets no tolerance.
            return featureLine.LineFormat.Color.Equals( other.LineFormat.Color ) 
                && featureLine.LineFormat.DashStyle.Equals( other.LineFormat.DashStyle ) 
                && featureLine.LineFormat.Thickness.Equals( other.LineFormat.Thickness );
        }

        private bool HaveSameOutlines(IFeatureLine line, IObject other)
        {
            if (other is IFeatureLine otherLine)
            {
                // Only an object that itself has an outline can match; anything else returns
                // false.
                return HaveSameOutlines( otherLine, line );
            }

            return false;
        }

        private bool HaveSameOutlines(IPlaceholder placeholder, IObject @object)
        {
            if( @object is IPlaceholder otherPlaceholder )
            {
                return HaveSameOutlines( placeholder, otherPlaceholder );
            }

            if (placeholder.ContainedObject is IFeatureLine sourceLine)
            {
                return HaveSameOutlines( sourceLine, @object );
            }
            
            // A placeholder whose content has no outline matches only objects that are neither
            // IFeatureLine nor ILine.
            return !(@object is IFeatureLine) && !(@object is ILine);
        }

        private bool HaveSameOutlines(IPlaceholder placeholder, IPlaceholder other)
        {
            // If neither placeholder holds outlined content, they match. If both do, the outlines
            // are compared. If exactly one does, they don't match.
            if (!(placeholder.ContainedObject is IFeatureLine) && !(other.ContainedObject is IFeatureLine)) return true;

            if (placeholder.ContainedObject is IFeatureLine sourceLine)
            {
                if (other.ContainedObject is IFeatureLine otherLine)
                {
                    return HaveSameOutlines( sourceLine, otherLine );
                }
            }

            return false;
        }

        private bool IsClose(float float1, float float2, int diff)
        {
            // The comparison is strict: with diff 1, 100 and 100.9 match, but 100 and 101 do not.
            return Math.Abs( float1 - float2 ) < diff;
        }

        private bool IsSameColor(IObject shape, IObject selectedShape)
        {
            // Lines are compared by line color and filled objects by fill brush. The first branch
            // that applies decides, and any other kind of object never matches.
            if (shape is ILine shapeline)
            {
                return selectedShape is ILine selectedLine && 
                    shapeline.LineFormat.Color.Equals( selectedLine.LineFormat.Color );
            }

            if (shape is IFeatureFill shapeFillFeature)
            {
                return selectedShape is IFeatureFill selectedFillFeature && 
                    shapeFillFeature.FillFormat.FillBrush.Equals( selectedFillFeature.FillFormat.FillBrush );
            }

            return false;
        }

        private bool IsSameLine(IObject shape, IObject selectedShape)
        {
            // Placeholders on either side are handled first, so a placeholder's contained object
            // decides before any line traits of the shape itself are checked.
            if (shape is IPlaceholder placeholder)
            {
                return HaveSameOutlines( placeholder, selectedShape );
            }

            if (selectedShape is IPlaceholder selectedPlaceholder)
            {
                return HaveSameOutlines( selectedPlaceholder, shape );
            }

            if (shape is IFeatureLine featureLine)
            {
                return HaveSameOutlines( featureLine, selectedShape );
            }

            if (shape is ILine line)
            {
                return HaveSameOutlines( line, selectedShape );
            }

            // A shape without an outline matches only a sample that has no outline either.
            return !(selectedShape is IFeatureLine) && !(selectedShape is ILine);
        }

        private bool IsSameShape(IObject shape, IObject selectedShape, ShapeSelectionTrait trait)
        {
            // The sample matches itself before any trait test runs, even where a test such as
            // IsSameColor would reject it.
            if (shape.Equals( selectedShape )) return true;

            if (trait.HasFlag( ShapeSelectionTrait.SameType ))
            {
                if (!IsSameType( shape, selectedShape )) return false;
            }

            if (trait.HasFlag( ShapeSelectionTrait.SameSize ))
            {
                if (!IsSameSize( shape, selectedShape )) return false;
            }

            if (trait.HasFlag( ShapeSelectionTrait.SameColor ))
            {
                if (!IsSameColor( shape, selectedShape )) return false;
            }

            if (trait.HasFlag( ShapeSelectionTrait.SameOutline ))
            {
                if (!IsSameLine( shape, selectedShape )) return false;
            }

            return true;
        }

        private bool IsSameSize(IObject shape, IObject selectedShape)
        {
            // Both the width and the height must be within one unit of the sample's.
            return IsClose( selectedShape.Width, shape.Width, 1 ) && 
                IsClose( selectedShape.Height, shape.Height, 1 );
        }

        private bool IsSameType(IObject shape, IObject selectedShape)
        {
            // The runtime types must match exactly. For IShape, the runtime types of the shape
            // definitions must match as well, and the cast below succeeds because the two types
            // are already known to be equal.
            if (!shape.GetType().Equals( selectedShape.GetType() )) return false;

            if (shape is IShape formerShape)
            {
                var selectedPowerPointShape = (IShape)selectedShape;

                return formerShape.ShapeDefinition.GetType() == 
                    selectedPowerPointShape.ShapeDefinition.GetType();
            }

            return true;
        }

        private readonly IDocumentWindow _documentWindow;
    }
}
