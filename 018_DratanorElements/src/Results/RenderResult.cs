using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Results
{
    /// <summary>
    /// Immutable node of the render tree: one element's bounds, its own drawn artifacts and the
    /// results of its children.
    /// </summary>
    public class RenderResult : IRenderResult
    {
        private RenderResult(ArrangeResult arrangeResult, Rectangle renderBounds, ImmutableArray<RenderResult>
            childResults, ImmutableArray<IRenderArtifact> artifacts)
        {
            // NaN bounds are rejected here, so every instance holds comparable numeric bounds for
            // hashing and layout.
            if (Rectangle.IsNaN(renderBounds))
            {
                throw new ElementsRenderException("Cannot have NaN values");
            }

            Artifacts   = artifacts;
            ChildResults = childResults;
            ArrangeResult = arrangeResult ?? throw new ArgumentNullException(nameof(arrangeResult));
            RenderBounds = renderBounds;
        }

        public ArrangeResult ArrangeResult { get; }
        /// <summary>
        /// The drawn artifacts in this instance
        /// </summary>
        public ImmutableArray<IRenderArtifact> Artifacts { get; }

        /// <inheritdoc />
        public ImmutableArray<RenderResult> ChildResults { get; }

        /// <summary>
        /// The element associated with the Measure operation
        /// </summary>
        public Element Element => ArrangeResult.Element;

        /// <summary>
        /// The bounds rectangle that the element will use for rendering
        /// </summary>
        public Rectangle RenderBounds { get; }

        /// <summary>
        /// Both sequences are copied into immutable arrays, so later changes to the source
        /// collections do not reach this result. Null sequences are not accepted.
        /// </summary>
        public static RenderResult Create(ArrangeResult arrangeResult, Rectangle renderBounds,
            IEnumerable<RenderResult> childResults, IEnumerable<IRenderArtifact> artifacts)
        {
            return new RenderResult(arrangeResult, renderBounds, childResults.ToImmutableArray(), artifacts.ToImmutableArray());
        }

        /// <summary>
        /// Finds the first instance of the given type recursively
        /// </summary>
        public T FindFirstRecursive<T>() where T : IRenderArtifact
        {
            // Only an exact type match counts; an artifact whose type derives from T is skipped.
            // This node's own artifacts are checked before any child, and children are searched
            // depth first in order.
            foreach (var artifact in Artifacts)
            {
                if (artifact.GetType() == typeof(T))
                {
                    return (T) artifact;
                }
            }

            foreach (var childResult in ChildResults)
            {
                var result = childResult.FindFirstRecursive<T>();
                if (result is not null)
                    return result;
            }

            // With no match this is the default of T, which is null for reference types.
            return default;
        }

        public RenderResult FindFirstRecursive(Func<RenderResult, bool> condition)
        {
            // Pre-order search: a node that matches is returned before its descendants are
            // visited.
            if (condition(this))
            {
                return this;
            }

            foreach (var childResult in ChildResults)
            {
                var result = childResult.FindFirstRecursive(condition);
                if (result is not null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Returns a hash code based on a recursive build of this instances artifacts
        /// </summary>
        public string GetArtifactHashCode()
        {
            // The bounds' position and size are written before any artifact, so equal artifacts
            // drawn at different bounds give different hashes.
            using var builder = new ArtifactHashBuilder(RenderBounds.Point);
            builder.Write(RenderBounds.Size);

            // Artifacts are hashed in ZOrder sequence rather than tree order, so artifacts that
            // move between children at the same depth order can still hash alike.
            foreach (var artifact in GetOrderedArtifactsRecursive())
            {
                artifact.BuildHash(builder);
            }

            return builder.ToResult();
        }

        /// <summary>
        /// Gets an enumerator of IRenderArtifacts for this instance and all direct/indirect child results. The order of enumeration will depend on child order and artifact order.
        /// </summary>
        public IEnumerable<IRenderArtifact> GetArtifactsRecursive()
        {
            foreach (var artifact in Artifacts)
            {
                yield return artifact;
            }

            foreach (var childResult in ChildResults)
            {
                foreach (var artifact in childResult.GetArtifactsRecursive())
                {
                    yield return artifact;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that returns all artifacts ordered by ZIndex. Results are not guaranteed to be in any specific order within a single ZIndex 
        /// </summary>
        public IEnumerable<IRenderArtifact> GetOrderedArtifactsRecursive()
        {
            // Groups are sorted by ascending ZOrder, so lower values come out first and are drawn
            // underneath.
            return GetArtifactsRecursive()
                .GroupBy(x => x.ZOrder)
                .OrderBy(x => x.Key)
                .SelectMany(x => x);
        }
    }
}
