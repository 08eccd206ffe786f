/*
 * Interaction support for level difference annotations. CreatePoints builds interaction points for
 * a node on a page object. It uses global bounds, a result inspector, a bounds inspector, the
 * scale service and the auxiliary annotation. CreateSlots builds interaction slots for the same
 * kind of node, using the chart direction instead of scaling and the annotation.
 * RemoveCollidingPoints filters a set of points against a collision threshold. Its keyPoints
 * argument is a params array, so callers may pass none, one or several.
 */
using System.Collections.Generic;
using System.Windows;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Scaling;
using Grunt.Chromatics;
using static Dratanor.Oak.UI.Gizmos.LevelDifferenceAuxiliaryGizmo;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface ILevelDifferenceInteractionAdapter
    {
        IEnumerable<LevelDifferenceInteractionPoint> CreatePoints(
            PageObjectKey pageObjectKey,
            Rect globalBounds,
            IResultInspector resultInspector,
            ISyntaxNodePath nodePath,
            IRenderBoundsInspector objectBoundsInspector,
            IScaleService scaleService,
            LevelDifferenceAuxiliaryAnnotation auxiliaryAnnotation);
        IEnumerable<IInteractionSlot> CreateSlots(
            PageObjectKey pageObjectKey,
            Rect globalBounds,
            ISyntaxNodePath nodePath,
            IRenderBoundsInspector objectBoundsInspector,
            ChartDirection chartDirection);

        IEnumerable<LevelDifferenceInteractionPoint> RemoveCollidingPoints(
            IEnumerable<LevelDifferenceInteractionPoint> points,
            double collisionThreshold,
            params LevelDifferenceInteractionPoint[] keyPoints);
    }
}
