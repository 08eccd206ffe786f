/*
 * Records the outcome of arranging one element: the MeasureResult it came from, its final bounds,
 * the child results and an optional data object. Together these form an immutable tree.
 * WithChildren returns a new node instead of changing this one, and the two Find methods search
 * the tree depth first.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
namespace Dratanor.Elements.Results;
/// <summary>
/// Holds the result of an Arrange operation.
/// </summary>
public class ArrangeResult
{
    internal static ArrangeResult CreateEmpty(MeasureResult measureResult) =>
        new ArrangeResult(measureResult, default, [], null);

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrangeResult"/> class with a result of the measure operation and the arranged bounds.
    /// </summary>
    public ArrangeResult(MeasureResult measureResult, Rectangle actualBounds, ImmutableArray<ArrangeResult> children, object data)
    {
        // Empty bounds skip the NaN check, so only non-empty bounds have to be free of NaN.
        if (!actualBounds.IsEmpty && Rectangle.IsNaN(actualBounds))
        {
            throw new ArgumentException("Cannot have NaN values");
        }

        MeasureResult = measureResult ?? throw new ArgumentNullException(nameof(measureResult));
        ActualBounds = actualBounds;
        Children = children;
        Data = data;
    }

    public Rectangle ActualBounds { get; }

    public ImmutableArray<ArrangeResult> Children { get; }

    public object Data { get; }

    public Element Element => MeasureResult.Element;

    public MeasureResult MeasureResult { get; }

    /// <summary>
    /// Pre-order search: this node's own Data is checked first, then each child subtree in order.
    /// The first match in document order wins, and null is returned when no data in the tree is a
    /// T.
    /// </summary>
    public T FindFirstDataRecursive<T>()
        where T : class
    {
        if (Data is T typedData)
        {
            return typedData;
        }

        foreach (var child in Children)
        {
            var foundData = child.FindFirstDataRecursive<T>();
            if (foundData != null)
            {
                return foundData;
            }
        }

        return null;
    }

    /// <summary>
    /// Same pre-order search, but it matches each node's Element instead of its Data.
    /// </summary>
    public T FindFirstElementRecursive<T>()
        where T : class
    {
        if (Element is T typedElement)
        {
            return typedElement;
        }

        foreach (var child in Children)
        {
            var foundElement = child.FindFirstElementRecursive<T>();
            if (foundElement != null)
            {
                return foundElement;
            }
        }

        return null;
    }

    public ArrangeResult WithChildren(ImmutableArray<ArrangeResult> children) => new ArrangeResult(MeasureResult, ActualBounds, children, Data);
}
