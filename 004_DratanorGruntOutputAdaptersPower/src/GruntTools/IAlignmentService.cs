/*
 * Aligns the target bounds against a reference rectangle at the given anchor and returns the
 * resulting bounds representations.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Controls;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public interface IAlignmentService
    {
        ImmutableArray<IBoundsRepresentation> Align(Rectangle bounds, ImmutableArray<IBoundsRepresentation> targets, AlignmentAnchor aligment);
    }
}
