using System.Collections.Immutable;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Results;
/// <summary>
/// Holds the result of a measure operation.
/// </summary>
public sealed class MeasureResult
{
    /// <summary>
    /// Creates an empty result, neither having children, nor any data.
    /// </summary>
    public static MeasureResult CreateEmpty(Element element) =>
        new MeasureResult(
            element,
            Size.Empty,
            false,
            Size.Empty,
            [],
            null);

    /// <summary>
    /// Initializes a new instance of the <see cref="MeasureResult"/> class with a proposed layout size and possibly additional measurement data.
    /// </summary>
    /// <param name="element">The element that was measured.</param>
    /// <param name="desiredSize">The desired dimensions.</param>
    /// <param name="isClipped">Whether the underlying <see cref="DesiredSize"/> had to be clipped to the available space or not.</param>
    /// <param name="unclippedDesiredSize">When <paramref name="isClipped"/> is <c>true</c>, this argument holds the original unclipped size.</param>
    /// <param name="children">Child elements.</param>
    /// <param name="data">A data object for later use.</param>
    public MeasureResult(Element element, Size desiredSize, bool isClipped, Size unclippedDesiredSize, ImmutableArray<MeasureResult> children, object data)
    {
        // NaN sizes are rejected up front.
        if (Size.IsNaN(desiredSize))
        {
            throw new ArgumentException("Cannot be NaN", nameof(desiredSize));
        }

        if (Size.IsNaN(unclippedDesiredSize))
        {
            throw new ArgumentException("Cannot be NaN", nameof(unclippedDesiredSize));
        }

        Element = element ?? throw new ArgumentNullException(nameof(element));
        DesiredSize = desiredSize;
        IsClipped = isClipped;
        UnclippedDesiredSize = unclippedDesiredSize;
        Children = children;
        Data = data;
    }

    public ImmutableArray<MeasureResult> Children { get; }

    public object Data { get; }

    /// <summary>
    /// Gets the result of a measure operation.
    /// </summary>
    /// <value>The result of a measure operation.</value>
    public Size DesiredSize { get; }

    /// <summary>
    /// Gets the measured Element - corresponds to the Element which this operation belongs to.
    /// </summary>
    /// <value>The result of a measure operation.</value>
    public Element Element { get; }

    public bool IsClipped { get; }

    public Size UnclippedDesiredSize { get; }

    /// <summary>
    /// Copies every other field, keeping IsClipped and UnclippedDesiredSize intact.
    /// </summary>
    public MeasureResult WithChildren(ImmutableArray<MeasureResult> children) => new MeasureResult(Element, DesiredSize, IsClipped, UnclippedDesiredSize, children, Data);

    public MeasureResult WithData(object data) => new MeasureResult(Element, DesiredSize, IsClipped, UnclippedDesiredSize, Children, data);
}
