/*
 * Cuts breakable lines where they collide with other map elements. For each such element, a filter
 * picks which kinds of element it must give way to. Each segment is then split by those collisions
 * along the element's orientation, and the element is replaced in the map with the pieces that
 * remain.
 */
using Dratanor.Elements.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;

using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;
public class LineBreakMapProcessor : IArrangeMapProcessor
{
  /// <summary>
  /// Arms are tried in order, so a type that matches an earlier arm never reaches the
  /// IValueJumpLineMapElement arm. Anything unmatched breaks only around labels.
  /// </summary>
  static Func<ICollidablePlotElement, bool> GetFilter(IBreakableLineMapElement element) =>
    element switch
    {
      ConnectorLinesMapElement _ => (ICollidablePlotElement o) => o is LabelMapElement || o is LevelDifferenceTrackMapElement,
      GanttMilestoneLineMapElement _ => (ICollidablePlotElement o) => o is not LineMapElement && o is not GanttBracketShadeMapElement,
      ValueLineMapElement _ => (ICollidablePlotElement o) => o is LabelMapElement,
      IValueJumpLineMapElement _ => (ICollidablePlotElement o) => o is IValueJumpLineMapElement,
      _ => (ICollidablePlotElement x) => x is LabelMapElement,
    };

  static IEnumerable<LineSegment> SplitLineSegment(
    IPlotArrangeMap arrangeMap,
    IBreakableLineMapElement element,
    Func<ICollidablePlotElement, bool> filter,
    LineSegment segment)
  {
    return element.Orientation == Orientation.Horizontal
      ? segment.LineSegmentSplitByCollisionsHorizontal(arrangeMap, filter)
      : segment.LineSegmentSplitByCollisionsVertical(arrangeMap, filter);
  }

  public IPlotArrangeMap Process(IPlotArrangeMap arrangeMap)
  {
    var elements = arrangeMap.OfType<IBreakableLineMapElement>().ToArray();

    for (int i = 0; i < elements.Length; i++)
    {
      var element = elements[i];
      var filter = GetFilter(element);
      var segments1 = element.Segments;
      var l1 = segments1
        .SelectMany(segment => SplitLineSegment(arrangeMap, element, filter, segment))
        .ToFunctionalList();

      // When splitting leaves no pieces, the element keeps its original segments.
      if (l1.Length > 0)
      {
        var replacementElement = element.WithSegments(l1);
        // The map is reassigned here, so later elements are split against a map that already holds
        // the earlier replacements.
        arrangeMap = arrangeMap.Replace(element, replacementElement);
      }
    }

    return arrangeMap;
  }
}
