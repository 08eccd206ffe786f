/*
 * Moves anchored labels so they stop overlapping each other, category axes and origin lines in a
 * plot arrange map. Process copies the map into a tree map, pads horizontal labels, wraps each
 * anchored element in its own Cluster and merges clusters whose elements collide. It then runs
 * rounds: Iterate asks OffsetLabel for each label's move, OffsetLabel sums per-collision moves
 * from CalculateMoveVector, and colliding clusters are merged again. Rounds stop after Iterations
 * or once no label gets a nonzero move. ApplyChanges then swaps each cluster's recorded originals
 * for its adjusted copies.
 */
using Dratanor.Library.Extensions;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public class NudgeOverlappingLabelsProcessor : IArrangeMapProcessor
{
    /// <summary>
    /// Removing the ToReplace originals before merging the cluster map makes the padded or moved
    /// copies replace the originals instead of sitting beside them.
    /// </summary>
    private static IPlotArrangeMap ApplyChanges(IPlotArrangeMap arrangeMap, ImmutableList<Cluster> finalClusters)
    {
        foreach (Cluster entry in finalClusters)
        {
            arrangeMap = arrangeMap.RemoveRange(entry.ToReplace);
            arrangeMap = arrangeMap.Merge(entry.Map);
        }

        return arrangeMap;
    }

    /// <summary>
    /// Vertical labels keep their bounds; horizontal ones grow by Padding, so their collision boxes
    /// keep a gap once they are nudged apart.
    /// </summary>
    private LabelMapElement PadHorizontalLabel(LabelMapElement label)
    {
        if(label.IsVertical())
            return label;
        return label.WithPadding(Padding);
    }

    /// <summary>
    /// Returns vector.X·u + vector.Y·v; for example (2,3) with u=(1,0) and v=(0,1) gives (2,3).
    /// </summary>
    private static Vector BasisChange(Vector vector, Vector u, Vector v)
        => new ( 
            (vector.X * u.X) + (vector.Y * v.X),
            (vector.X * u.Y) + (vector.Y * v.Y));

    /// <summary>
    /// Against a non-label the label's own normalized PriorityVector is used, which may be null.
    /// Against a label the difference of the two priority vectors is tried first; the difference is
    /// null if either vector is null. After that come the direction away from the static anchor and
    /// then its components along and across the current direction. A candidate is taken if its dot
    /// product with the current direction is at least about -0.1.
    /// </summary>
    private static Vector? CalculateMoveVectorDirection(
        LabelMapElement elementToMove, 
        ICollidablePlotElement staticElement,
        Point moveAnchor,
        Point staticAnchor)
    {
        Vector? spaceStrafeDirection = null;
        if(staticElement is LabelMapElement staticLabel)
            spaceStrafeDirection = elementToMove.PriorityVector - staticLabel.PriorityVector is { } difference ? difference.Normalized() : null;
        else
            return elementToMove.PriorityVector?.Normalized(); 
        
        // This is where the label sits relative to its anchor; candidates pointing clearly against
        // it would push the label back across the anchor.
        Vector initialDirection = (elementToMove.BoundingBox.Center - moveAnchor).Normalized();
        if(spaceStrafeDirection is { } space 
           && Vector.Dot(initialDirection, space.Normalized()).IsGreaterThanOrCloseTo(-0.1))
        {
            return spaceStrafeDirection;
        }
        
        Vector fallback = (moveAnchor - staticAnchor).Normalized();
        if(Vector.Dot(initialDirection, fallback).IsGreaterThanOrCloseTo(-0.1))
            return fallback.Normalized();
        
        Vector orthogonal = initialDirection.ClockwiseOrthogonal();

        Vector basisTransform = BasisChange(fallback, initialDirection, orthogonal);
        // Keeps only the part of the fallback that lies across initialDirection, expressed along
        // the clockwise orthogonal.
        Vector orthogonalFallback = orthogonal * basisTransform.Y;
        if(Vector.Dot(orthogonalFallback, initialDirection).IsGreaterThanOrCloseTo(-0.1))
            return orthogonalFallback;

        Vector exactFallback = initialDirection * basisTransform.X;
        if(Vector.Dot(exactFallback, initialDirection).IsGreaterThanOrCloseTo(-0.1))
            return exactFallback;
        // Every candidate points back toward the anchor, so no move is proposed.
        return null;
    }
    
    private static Vector? CalculateMoveVector(
        LabelMapElement elementToMove, 
        ICollidablePlotElement staticElement)
    {
        // Manually placed labels are never moved.
        if(elementToMove.IsManual)
            return null;

        Point elementAnchor = GetLocalAnchorPoint(elementToMove);
        Point staticElementAnchor = GetLocalAnchorPoint(staticElement);

        Vector? proposedVector = CalculateMoveVectorDirection(elementToMove, staticElement, elementAnchor, staticElementAnchor);
        if(proposedVector is null || proposedVector.Value.LengthSquared().IsCloseTo(0))
            return null;
                    
        Vector constrainedVector = EnforceCardinality(proposedVector.Value);
        Rectangle elementBounds = elementToMove.BoundingBox;
        Rectangle staticElementBounds = staticElement.BoundingBox;

        Vector overlap = OverlapVector(elementBounds, staticElementBounds);
        
        // Overlap will be 0 on one axis due to the rough placement of overlapping elements
        Vector scaledOverlap = new(constrainedVector.X * overlap.X, constrainedVector.Y * overlap.Y);
        // With a direction of (0.6,0.8), the constrained vector is (0,0.8). With an overlap of
        // (5,3), this gives (0,2.4): the move covers the overlap on the chosen axis only.
        scaledOverlap = EnforceCardinality(scaledOverlap);

        // Slightly lessen the impact
        return staticElement is LabelMapElement 
            ? scaledOverlap * PositionSoftening
            : scaledOverlap;
    }
    
    /// <summary>
    /// Keeps the component with the larger magnitude; ties, including (0,0), keep Y. For example,
    /// (3,-4) becomes (0,-4).
    /// </summary>
    private static Vector EnforceCardinality(Vector vector)
    {
        if(Math.Abs(vector.X) > Math.Abs(vector.Y)) 
            return new Vector(vector.X, 0);
        return new Vector(0, vector.Y);
    }

    /// <summary>
    /// Only these elements are put into clusters, so other elements are neither moved nor collided
    /// against.
    /// </summary>
    private static bool Filter(ICollidablePlotElement element)
    {
        // Only filter on anchored elements
        return element switch 
               {
                   LabelMapElement { LabelAnchoring: not null } or
                       CategoryAxisMapElement or
                       OrigoLineMapElement => true,
                   _ => false
               };
    }

    /// <summary>
    /// Anchored labels measure from Bounds.Point plus the anchoring's nudge vector; every other
    /// element uses its bounding-box center.
    /// </summary>
    private static Point GetLocalAnchorPoint(ICollidablePlotElement element)
    {
        // Only provide nudged anchor on anchored elements
        if(element is not LabelMapElement { LabelAnchoring: not null} anchored)
            return element.BoundingBox.Center;

        return anchored.Bounds.Point + anchored.LabelAnchoring.NudgeAnchorVector;
    }

    /// <summary>
    /// True when any element of a hits any element in b's map.
    /// </summary>
    private static bool HasInterClusterCollisions(Cluster a, Cluster b)
        => a.Map.Any(x => b.Map.BoundingBoxCollisions(x).Any());

    /// <summary>
    /// All offsets are computed from the cluster as it stood before this round, then applied, so
    /// the order of the labels does not change a round's result. The method only ever sets
    /// finishedIterating to false, so the caller must set it to true first. ShouldPushOut is
    /// carried into the next round's OffsetLabel.
    /// </summary>
    private static Cluster Iterate(Cluster cluster, ref bool finishedIterating)
    {
        List<(LabelMapElement originalElement, LabelMapElement changedElement, bool shouldPushOut)> modifications = new();

        IEnumerable<LabelMapElement> visitedElements = cluster.Map
            .OfType<LabelMapElement>()
            .Where(x => x.LabelAnchoring is not null);
        
        // Map to enable modification of cluster
        foreach (LabelMapElement element in visitedElements)
        {
            (LabelMapElement relocated, bool shouldPushOut, bool finished) = OffsetLabel(element, cluster);
            if(!finished)
                finishedIterating = false;

            modifications.Add((element, relocated, shouldPushOut));
        }

        bool containsPushOut = false;
        
        // Perform modifications
        foreach ((LabelMapElement originalElement, LabelMapElement changedElement, bool shouldPushOut) in modifications)
        {
            cluster.Map.Replace(originalElement, changedElement);
            containsPushOut = containsPushOut || shouldPushOut;
        }
        
        return cluster with { ShouldPushOut = containsPushOut };
    }
    
    /// <summary>
    /// Each pass takes the first unused cluster, folds in every cluster that directly collides with
    /// it and emits the result. Chains are not closed in one pass: if A hits B and B hits C, C
    /// stays separate. Indexing [0] requires a non-empty list.
    /// </summary>
    private static (ImmutableList<Cluster> clusters, bool collisionsFound) MergeCollidingClusters(ImmutableList<Cluster> clusters)
    {
        // Start by merging clashing clusters
        ImmutableList<Cluster> unusedClusters = clusters;
        ImmutableList<Cluster> newClusters = ImmutableList<Cluster>.Empty;
        List<Cluster> discoveredCollisions = new(unusedClusters.Count - 1);

        bool foundCollisions = false;
        do
        {
            discoveredCollisions.Clear();
            Cluster cluster = unusedClusters[0];
            for (int i = 1; i < unusedClusters.Count; i++)
                if (HasInterClusterCollisions(cluster, unusedClusters[i]))
                {
                    foundCollisions = true;
                    discoveredCollisions.Add(unusedClusters[i]);
                }

            unusedClusters = unusedClusters.Remove(cluster);
            foreach (Cluster collider in discoveredCollisions)
            {
                unusedClusters = unusedClusters.Remove(collider);
                cluster = cluster.Merge(collider);
            }

            newClusters = newClusters.Add(cluster);
        } while (!unusedClusters.IsEmpty);

        return (newClusters, foundCollisions);
    }

    /// <summary>
    /// Skips null and near-zero moves, adds up the rest and keeps the dominant axis. For example,
    /// (0,2) and (-1,0) sum to (-1,2), which becomes (0,2). finished is true only when no nonzero
    /// move was found.
    /// </summary>
    private static (LabelMapElement relocated, bool shouldPushOut, bool finished) OffsetLabel(
        LabelMapElement label, 
        Cluster cluster)
    {
        IBuffer<Vector?> moveVectors = cluster.Map
            .BoundingBoxCollisions(label)
            .Select(x => CalculateMoveVector(label, x))
            .Memoize();

        double maxLength = 0;
        Vector? sum = null;
        int count = 0;
        if(moveVectors.Any(x => x is not null))
        {
            sum = Vector.Zero;
            foreach (Vector? moveVector in moveVectors)
            {
                if(moveVector is null || moveVector.Value.LengthSquared().IsCloseTo(0))
                    continue;
                
                maxLength = Math.Max(maxLength, moveVector.Value.Length());
                sum = sum + moveVector;
                count++;
            }
        }
        
        Vector offset = sum is null 
            ? Vector.Zero 
            : EnforceCardinality(sum.Value);

        // The push-out flag comes from the previous round and is applied before the new offset.
        if(cluster.ShouldPushOut)
            label = label.PushOutFromLine();

        LabelMapElement relocated = label.OffsetAnchored(offset);
        
        LabelMapElement zeroPadded = label.WithPadding(0);
        // The distance is taken from the unpadded label before its offset to the parent's center.
        // If this exceeds the original anchor distance and any non-null move existed, push-out is
        // requested.
        double distance = zeroPadded.Bounds.DistanceTo(zeroPadded.LabelAnchoring!.Parent.Center);

        bool shouldPushOut = distance - zeroPadded.LabelAnchoring!.OriginalAnchorDistance > 0 && sum is not null;
        return (relocated, shouldPushOut, maxLength.IsCloseTo(0));
    }
    
    /// <summary>
    /// Each axis takes the smaller of the two cross-edge distances. For example, x spans of 0–10
    /// and 6–20 give min(|10-6|, |20-0|) = 4. If either axis is near zero, the result is zero.
    /// </summary>
    private static Vector OverlapVector(Rectangle a, Rectangle b)
    {
        double overlapWidth = Math.Min(Math.Abs(a.Right - b.Left), Math.Abs(b.Right - a.Left));
        double overlapHeight = Math.Min(Math.Abs(a.Bottom - b.Top), Math.Abs(b.Bottom - a.Top));
        
        // If the overlap has length 0 they are supposedly not colliding
        if(overlapWidth.IsCloseTo(0) || overlapHeight.IsCloseTo(0))
            return Vector.Zero;

        return new Vector(overlapWidth, overlapHeight);
    }

    public IPlotArrangeMap Process(IPlotArrangeMap arrangeMap)
    {
        PlotArrangeTreeMap rawArrangeMap = PlotArrangeTreeMap.Create(arrangeMap);
        // Skip(256).Any() is true only for more than 256 labels, in which case the map is returned
        // untouched.
        if(rawArrangeMap.OfType<LabelMapElement>().Skip(MaxLabelLimit).Any())
            return arrangeMap;

        ImmutableList<Cluster> clusters = rawArrangeMap
            .Where(Filter)
            .Select(x => x is LabelMapElement label ?  (PadHorizontalLabel(label), x) : (x, x))
            .Select(tup => new Cluster( PlotArrangeTreeMap.Create(tup.Item1), new []{tup.Item2}))
            .ToImmutableList();
        
        // With no anchored elements there is nothing to replace.
        if(!clusters.Any())
            return arrangeMap;
        
        (clusters, bool hasCollisions) = MergeCollidingClusters(clusters);
        
        int iterations = 0;
        // Without collisions the rounds are skipped, but ApplyChanges still writes the padded
        // labels.
        if(hasCollisions)
        {
            bool finishedIterating = true;
            do
            {
                // Reset each round, because Iterate only ever clears it.
                finishedIterating = true;
                ImmutableList<Cluster> relocatedClusters = clusters
                    .Select(x => Iterate(x, ref finishedIterating))
                    .ToImmutableList();
                (relocatedClusters, _) = MergeCollidingClusters(relocatedClusters);
                clusters = relocatedClusters;
                iterations++;
            } while(iterations < Iterations && !finishedIterating);
        }

        return PlotArrangeMap.Create(ApplyChanges(rawArrangeMap, clusters));
    }

    public NudgeOverlappingLabelsProcessor(int iterations, double padding = 1.5)
    {
        Iterations = iterations;
        Padding = padding;
    }

    public int Iterations { get; }
    public double Padding { get; }

    /// <summary>
    /// Colliding labels may each be moved against the other, so each covers half of their overlap.
    /// </summary>
    private const double PositionSoftening = 0.5;
    private const int MaxLabelLimit = 256;
}
