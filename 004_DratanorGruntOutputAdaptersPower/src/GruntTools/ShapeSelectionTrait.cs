/*
 * Combinable flags for shared shape traits. All sets all four flags, giving value 15 (1 + 2 + 4 +
 * 8).
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [Flags]
    public enum ShapeSelectionTrait
    {
        None      = 0,
        SameType  = 1,
        SameSize  = 2,
        SameColor = 4,
        SameOutline = 8,
        All       = SameType | SameSize | SameColor | SameOutline
    }

}
