/*
 * Width and height bit flags for the shape tools; both together give value 3.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{  
    [Flags]
    public enum SizeFlag
    {
        None   = 0,
        Width  = 1 << 0,
        Height = 1 << 1,
    }
}
