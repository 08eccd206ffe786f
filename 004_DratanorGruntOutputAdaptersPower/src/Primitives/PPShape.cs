/*
 * Adapts a PowerPoint object to IPositionShape by forwarding Left, Top, Width and Height to the
 * wrapped IObject on each read. IsSame relies on that object's Equals and returns false for
 * anything but another PPShape.
 */
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives
{
    public class PPShape : IPositionShape
    {
        public PPShape(IObject shape, bool isSelected)
        {
            Shape = shape ?? throw new ArgumentNullException(nameof(shape));
            IsSelected = isSelected;
        }

        public double Height
        {
            get { return Shape.Height; }
        }

        public bool IsSame(IPositionShape other)
        {
            return other is PPShape shape && Shape.Equals(shape.Shape);
        }

        public bool IsSelected { get; }

        public double Left
        {
            get { return Shape.Left; }
        }

        public IObject Shape { get; }

        public double Top
        {
            get { return Shape.Top; }
        }

        public double Width
        {
            get { return Shape.Width; }
        }
    }
}
