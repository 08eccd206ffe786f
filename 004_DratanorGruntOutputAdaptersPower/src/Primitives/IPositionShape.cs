/*
 * An obsolete shape position with left, top, width, height and selection state, plus a check for
 * whether another position is the same shape.
 */
using System;
using Dratanor.Foundation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;

[Obsolete]
public interface IPositionShape
{
    double Height     { get; }
    bool   IsSelected { get; }
    double Left       { get; }
    double Top        { get; }
    double Width      { get; }
    bool   IsSame(IPositionShape other);
}
