using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Represents a group of overlapping <see cref="ICollidablePlotElement"/> instances
/// that are collectively arranged by a <see cref="PlotArrangeTreeMap"/>.
/// </summary>
/// <param name="Map">The tree-map that contains the elements.</param>
/// <param name="ToReplace">
/// The elements that this cluster replaces.
/// </param>
/// <param name="ShouldPushOut">
/// Whether the cluster should be pushed out.
/// </param>
public sealed record Cluster(
    PlotArrangeTreeMap Map,
    ICollidablePlotElement[] ToReplace,
    bool ShouldPushOut = false
)
{
    /// <summary>
    /// Merges this cluster with <paramref name="cluster"/>, combining their
    /// element arrays and tree maps.
    /// </summary>
    /// <returns>A new cluster containing the union of both clusters.</returns>
    public Cluster Merge(Cluster cluster) =>
        new(
            Map.Merge(cluster.Map),
            ConcatArrays(ToReplace, cluster.ToReplace),
            ShouldPushOut || cluster.ShouldPushOut
        );

    /// <summary>
    /// Allocates a new array by appending all elements of <paramref name="b"/>
    /// after all elements of <paramref name="a"/>.
    /// </summary>
    private static ICollidablePlotElement[] ConcatArrays(ICollidablePlotElement[] a, ICollidablePlotElement[] b)
    {
        // Elements of this cluster come first and the other cluster's follow, so each element of
        // ToReplace keeps its index in the merged array. Neither input array is modified, and an
        // empty side simply yields a copy of the other.
        var merged = new ICollidablePlotElement[a.Length + b.Length];
        Array.Copy(a, merged, a.Length);
        Array.Copy(b, 0, merged, a.Length, b.Length);
        return merged;
    }
}
