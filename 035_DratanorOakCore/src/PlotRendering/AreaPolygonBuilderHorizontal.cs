/*
 * Builds one filled area polygon from successive top/bottom point pairs passed to Add, keeping
 * each edge in its own list. Points beyond the Minimum or Maximum guide are left out and replaced
 * by the points where a segment crosses that guide, using the previous pair kept in _lastTop and
 * _lastBottom. TryBuildPolygon nudges bottom points off the origin band and joins the top edge
 * with the reversed bottom edge, and Clear resets everything for reuse.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering {

    internal sealed class AreaPolygonBuilderHorizontal {

        private readonly List<Point> _bottom = new List<Point>();
        private readonly ISyntaxNodeProducer _contextOwner;
        /// <summary>
        /// Never below 0.5: thickness 3 gives 1.5, thickness 0.4 gives 0.5.
        /// </summary>
        private readonly double _halfOriginThickenss;
        
        private readonly PlotGuides _plotGuides;
        private readonly List<Point> _top = new List<Point>();

        /// <summary>
        /// Null until the first Add and again after Clear; this is how Add, IsEmpty and
        /// TryBuildPolygon detect the start.
        /// </summary>
        private AreaPoint _lastBottom;
        private AreaPoint _lastTop;

        public AreaPolygonBuilderHorizontal(ISyntaxNodeProducer contextOwner, PlotGuides plotGuides, double originThickenss) {
            _contextOwner = contextOwner ?? throw new ArgumentNullException(nameof(contextOwner));
            _plotGuides = plotGuides;
            _halfOriginThickenss = Math.Max(originThickenss / 2, 0.5);
        }

        private void HandleAdvanced(AreaPoint prev, AreaPoint current, List<Point> list) {
            // Reached only when at least one point is clipped, so equal clipping here means both
            // lie past the same guide and nothing is added.
            if(prev.Clipping == current.Clipping) 
                return;
            var p = prev.Location;
            var c = current.Location;
            var disX = p.X - c.X;
            var disY = p.Y - c.Y;
            if(prev.Clipping != ClippingLocation.None) {
                var limit = prev.Clipping == ClippingLocation.Minimum ? _plotGuides.Minimum : _plotGuides.Maximum;
                // Crossing on prev's guide, where scale sets y to the limit. Example: p (0,10), c
                // (10,30), limit 20 give scale 0.5 and point (5,20).
                var scale = (p.Y - limit) / disY;
                var en = p.X - scale * disX;
                var cn = p.Y - scale * disY;
                list.Add(new Point(en, cn));
            }
            if(current.Clipping != ClippingLocation.None) {
                var limit = current.Clipping == ClippingLocation.Minimum ? _plotGuides.Minimum : _plotGuides.Maximum;
                // Crossing on current's guide; current itself is added only when it is inside.
                var scale = (limit - c.Y) / disY;
                var en = c.X + scale * disX;
                var cn = c.Y + scale * disY;
                list.Add(new Point(en, cn));
            } else {
                list.Add(current.Location);
            }
        }

        private void Handle(AreaPoint prev, AreaPoint cur, List<Point> list) {
            if((prev.Clipping | cur.Clipping) == ClippingLocation.None) {
                list.Add(cur.Location);
            } else {
                HandleAdvanced(prev, cur, list);
            }
        }

        /// <summary>If the edge of the area is close to the origin, then the edge will be drawn above the origin or below the origin.</summary>
        private void MoveAwayFromOrigin() {
            // Snapping pairs points by index, so lists of unequal length, possible when crossings
            // are added to one edge only, or empty lists skip it.
            var count = _top.Count == _bottom.Count ? _top.Count : 0;
            if(count == 0)
                return;

            // True when the first pair with differing y has the smaller top.Y, and also true if
            // every pair is close.
            var useUpperCorner = _top
                .Zip(_bottom, (top, bottom) => (top, bottom))
                .Where(x => !x.top.Y.IsCloseTo(x.bottom.Y))
                .Select(x => x.top.Y < x.bottom.Y)
                .DefaultIfEmpty(true)
                .First();

            for(var i = 0; i < count; i++) {
                var point = _bottom[i];
                var y = point.Y;
                // Example: Origin 100, half 1.5, bottom y 100.8 becomes 98.5 or 101.5; the band is
                // open, so a second call changes nothing.
                if(y > _plotGuides.Origin - _halfOriginThickenss && y < _plotGuides.Origin + _halfOriginThickenss) {
                    point = useUpperCorner
                        ? new Point(point.X, _plotGuides.Origin - _halfOriginThickenss)
                        : new Point(point.X, _plotGuides.Origin + _halfOriginThickenss);
                }
                _bottom[i] = point;
            }
        }

        public void Add(AreaPoint top, AreaPoint bottom) {
            if(_lastTop == null && _lastBottom == null) {
                // If both first points are clipped the same way nothing is added, yet they still
                // become the previous pair for the next Add.
                if((top.Clipping | bottom.Clipping) == ClippingLocation.None || top.Clipping != bottom.Clipping) { //Neither is clipped, or a clipped point must be clamped to the perimeter
                    if(top.Clipping == ClippingLocation.None) {
                        _top.Add(top.Location);
                    } else {
                        // With Minimum 200 and Maximum 50, y 260 becomes 200 and y 10 becomes 50.
                        var borderY = Math.Max(
                            Math.Min(top.Location.Y, _plotGuides.Minimum),
                            _plotGuides.Maximum
                        );
                        var borderX = top.Location.X;
                        var borderedTop = new Point(borderX, borderY);
                        _top.Add(borderedTop);
                    }
                    if(bottom.Clipping == ClippingLocation.None) {
                        _bottom.Add(bottom.Location);
                    } else {
                        var borderY = Math.Max(
                            Math.Min(bottom.Location.Y, _plotGuides.Minimum),
                            _plotGuides.Maximum
                        );
                        var borderX = bottom.Location.X;
                        var borderedBottom = new Point(borderX, borderY);
                        _bottom.Add(borderedBottom);
                    }
                }
            } else {
                Handle(_lastTop, top, _top);
                Handle(_lastBottom, bottom, _bottom);
            }
            _lastTop = top;
            _lastBottom = bottom;
        }

        public void Clear() {
            _top.Clear();
            _bottom.Clear();
            _lastTop = null;
            _lastBottom = null;
        }

        /// <summary>
        /// Add and Clear always set both last points together, so checking one is enough.
        /// </summary>
        internal bool IsEmpty() {
            return _lastTop == null;
        }
         
        /// <summary>Builds a area polygon artifact</summary>
        public bool TryBuildPolygon(out PolygonArtifact artifact) {
            if(_lastTop == null || _lastBottom == null) {
                artifact = null;
                return false;
            }
            MoveAwayFromOrigin();
            var points = new List<Point>();
            points.AddRange(_top);
            // A last pair clipped differently gets its clipped end clamped onto the guide, as Add
            // does for the first pair.
            if(_lastTop.Clipping != _lastBottom.Clipping) {
                if(_lastTop.Clipping != ClippingLocation.None) {
                    var borderY = Math.Max(
                        Math.Min(_lastTop.Location.Y, _plotGuides.Minimum),
                        _plotGuides.Maximum
                    );
                    var borderX = _lastTop.Location.X;
                    var borderedTop = new Point(borderX, borderY);
                    points.Add(borderedTop);
                }
                if(_lastBottom.Clipping != ClippingLocation.None) {
                    var borderY = Math.Max(
                        Math.Min(_lastBottom.Location.Y, _plotGuides.Minimum),
                        _plotGuides.Maximum
                    );
                    var borderX = _lastBottom.Location.X;
                    var borderedBottom = new Point(borderX, borderY);
                    points.Add(borderedBottom);
                }
            }
            // Reversed so the ring runs out along the top edge and back along the bottom.
            points.AddRange(_bottom.Reverse<Point>());

            // Empty when, for example, every pair had both points past the same guide.
            if(points.Count == 0) {
                artifact = null;
                return false;
            }

            // Z-order, background and node key come from the last top point only.
            var s = new PolygonGizmoSource(_lastTop.NodeKey);

            artifact = new PolygonArtifact(_lastTop.Style.ZOrder, _lastTop.Style.Background, points.ToArray(), s);
            return true;
        }
    }
}
