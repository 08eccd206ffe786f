/*
 * Converts an interop shape type to the library ShapeType by numeric cast, then rejects any number
 * ShapeType does not define with NotSupportedException naming the original value.
 */
using System;
using Dratanor.Office;

namespace Dratanor.PowerPoint.Extensions {
    public static class MsoShapeTypeExtensions {
        public static ShapeType ToShapeType(this Microsoft.Office.Core.MsoShapeType msoShapeType) {
            var shapeType = (ShapeType)msoShapeType;
            if (!Enum.IsDefined(typeof(ShapeType), shapeType))
                throw new NotSupportedException(string.Format("Could not recognize the shape type: {0}", msoShapeType));

            return shapeType;
        }
    }
}
