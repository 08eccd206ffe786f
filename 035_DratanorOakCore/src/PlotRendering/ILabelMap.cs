/*
 * Declares a collection of positioned label points that can take in whole maps or single labels
 * and answer collision queries, including along a segment or after an offset.
 */
using System.Collections.Generic;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering
{
    public interface ILabelMap : IEnumerable<PositionableLabelPoint>
    {
        void Add(LabelMap map);

        void Add(PositionableLabelPoint label);

        bool Collides(PositionableLabelPoint label);

        IEnumerable<PositionableLabelPoint> Collisions(Point startPoint, Point endPoint);

        bool WillCollide(PositionableLabelPoint label, Vector offset);
    }
}
