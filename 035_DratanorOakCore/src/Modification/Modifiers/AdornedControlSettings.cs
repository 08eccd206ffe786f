using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Immutable snapshot of adorner placement taken from layout placement settings.
/// </summary>
public sealed class AdornedControlSettings
{
    /// <summary>
    /// Private so that instances come only from Create, which copies every field from one settings
    /// object.
    /// </summary>
    private AdornedControlSettings(
        AdornerHorizontalPosition horizontalPosition,
        AdornerVerticalPosition verticalPosition,
        bool pushHorizontal,
        bool pushSymmetric,
        bool pushVertical)
    {
        HorizontalPosition = horizontalPosition;
        VerticalPosition = verticalPosition;
        PushHorizontal = pushHorizontal;
        PushSymmetric = pushSymmetric;
        PushVertical = pushVertical;
    }

    /// <summary>
    /// Gets the horizontal alignment option for the adorner.
    /// </summary>
    public AdornerHorizontalPosition HorizontalPosition { get; }

    /// <summary>
    /// Gets a value indicating whether element is moved horizontally.
    /// </summary>
    public bool PushHorizontal { get; }

    /// <summary>
    /// Gets a value indicating whether element is moved in equal parts horizontally and vertically.
    /// </summary>
    public bool PushSymmetric { get; }

    /// <summary>
    /// Gets a value indicating whether element is moved vertically.
    /// </summary>
    public bool PushVertical { get; }

    /// <summary>
    /// Gets the vertical alignment option for the adorner.
    /// </summary>
    public AdornerVerticalPosition VerticalPosition { get; }

    /// <summary>
    /// Function to create adorned control settings from layout settings.
    /// </summary>
    /// <param name="container">The layout settings.</param>
    /// <returns>The created adorned control settings.</returns>
    public static AdornedControlSettings Create(LayoutPlacementSettings container)
    {
        // A straight copy, so later changes to the layout settings do not reach this instance.
        return new(
            container.HorizontalPosition,
            container.VerticalPosition,
            container.PushHorizontal,
            container.PushSymmetric,
            container.PushVertical);
    }
}
