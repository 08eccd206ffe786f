/*
 * Bit flags that select width, height, or both together (value 3).
 */
using System;
using Dratanor.Foundation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    [Flags]
    public enum SizeFlag
    {
        None   = 0,
        Width  = 1 << 0,
        Height = 1 << 1,
    }
}
