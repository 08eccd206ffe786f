/*
 * Flags over Native and Core, where Both is their bitwise union, value 3.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    [Flags]
    public enum SelectionCombinationMode
    {
        None = 0,
        Native = 1,
        Core = 2,
        Both = Native | Core
    }
}
