/*
 * Describes where a modifier's graphic sits: whether it is hosted in an adorner, its horizontal
 * and vertical positions, and three push flags. The static presets build a new instance on each
 * read. Adorner presets in the top and bottom rows set symmetric and vertical push, and those in
 * the middle row set horizontal push. The Replace* presets use the short constructor, so they have
 * no adorner and no push. Data equality compares all six values, and the nested serializer stores
 * them by index, with UseAdorner at index 5.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Elements;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class LayoutPlacementSettings : IDataEquatable<LayoutPlacementSettings>
{
    /// <summary>
    /// Fixes UseAdorner and all three push flags to false. The Replace* presets and the image
    /// modifier's default and migration code use this form.
    /// </summary>
    public LayoutPlacementSettings(
        AdornerHorizontalPosition horizontalPosition,
        AdornerVerticalPosition verticalPosition
    )
        : this(false, horizontalPosition, verticalPosition, pushHorizontal: false, pushSymmetric: false, pushVertical: false) { }

    /// <summary>
    /// The values are stored without any validation.
    /// </summary>
    public LayoutPlacementSettings(
        bool useAdorner,
        AdornerHorizontalPosition horizontalPosition,
        AdornerVerticalPosition verticalPosition,
        bool pushHorizontal,
        bool pushSymmetric,
        bool pushVertical
    )
    {
        UseAdorner = useAdorner;
        HorizontalPosition = horizontalPosition;
        VerticalPosition = verticalPosition;
        PushHorizontal = pushHorizontal;
        PushSymmetric = pushSymmetric;
        PushVertical = pushVertical;
    }

    /// <summary>
    /// Adorner preset: vertical and symmetric push are on and horizontal push is off, the pattern
    /// shared by all top and bottom presets.
    /// </summary>
    public static LayoutPlacementSettings BottomCenter =>
        new(
            true,
            AdornerHorizontalPosition.Center,
            AdornerVerticalPosition.Bottom,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    /// <summary>
    /// Differs from BottomCenter only in its vertical position, BottomEdge; all flags match.
    /// </summary>
    public static LayoutPlacementSettings BottomEdgeCenter =>
        new(
            true,
            AdornerHorizontalPosition.Center,
            AdornerVerticalPosition.BottomEdge,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    /// <summary>
    /// The *Edge corner presets pair LeftEdge or RightEdge with the TopEdge or BottomEdge position
    /// and keep the top/bottom push pattern.
    /// </summary>
    public static LayoutPlacementSettings BottomLeftEdge =>
        new(
            true,
            AdornerHorizontalPosition.LeftEdge,
            AdornerVerticalPosition.BottomEdge,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings BottomLeft =>
        new(
            true,
            AdornerHorizontalPosition.Left,
            AdornerVerticalPosition.Bottom,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings BottomRightEdge =>
        new(
            true,
            AdornerHorizontalPosition.RightEdge,
            AdornerVerticalPosition.BottomEdge,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings BottomRight =>
        new(
            true,
            AdornerHorizontalPosition.Right,
            AdornerVerticalPosition.Bottom,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public AdornerHorizontalPosition HorizontalPosition { get; }

    /// <summary>
    /// Middle-row presets switch the pattern: only horizontal push is on.
    /// </summary>
    public static LayoutPlacementSettings MiddleLeftEdge =>
        new(
            true,
            AdornerHorizontalPosition.LeftEdge,
            AdornerVerticalPosition.Middle,
            pushHorizontal: true,
            pushSymmetric: false,
            pushVertical: false
        );

    public static LayoutPlacementSettings MiddleLeft =>
        new(
            true,
            AdornerHorizontalPosition.Left,
            AdornerVerticalPosition.Middle,
            pushHorizontal: true,
            pushSymmetric: false,
            pushVertical: false
        );

    public static LayoutPlacementSettings MiddleRightEdge =>
        new(
            true,
            AdornerHorizontalPosition.RightEdge,
            AdornerVerticalPosition.Middle,
            pushHorizontal: true,
            pushSymmetric: false,
            pushVertical: false
        );

    public static LayoutPlacementSettings MiddleRight =>
        new(
            true,
            AdornerHorizontalPosition.Right,
            AdornerVerticalPosition.Middle,
            pushHorizontal: true,
            pushSymmetric: false,
            pushVertical: false
        );

    /// <summary>
    /// Not read by the image modifier's Apply; they are stored, compared and serialized here.
    /// </summary>
    public bool PushHorizontal { get; }

    public bool PushSymmetric { get; }

    public bool PushVertical { get; }

    /// <summary>
    /// With UseAdorner false, Apply in the image modifier injects the bare image node and turns
    /// these positions into alignment properties.
    /// </summary>
    public static LayoutPlacementSettings ReplaceBottomCenter =>
        new(AdornerHorizontalPosition.Center, AdornerVerticalPosition.Bottom);

    public static LayoutPlacementSettings ReplaceBottomLeft =>
        new(AdornerHorizontalPosition.Left, AdornerVerticalPosition.Bottom);

    public static LayoutPlacementSettings ReplaceBottomRight =>
        new(AdornerHorizontalPosition.Right, AdornerVerticalPosition.Bottom);

    public static LayoutPlacementSettings ReplaceMiddleCenter =>
        new(AdornerHorizontalPosition.Center, AdornerVerticalPosition.Middle);

    public static LayoutPlacementSettings ReplaceMiddleLeft =>
        new(AdornerHorizontalPosition.Left, AdornerVerticalPosition.Middle);

    public static LayoutPlacementSettings ReplaceMiddleRight =>
        new(AdornerHorizontalPosition.Right, AdornerVerticalPosition.Middle);

    public static LayoutPlacementSettings ReplaceTopCenter =>
        new(AdornerHorizontalPosition.Center, AdornerVerticalPosition.Top);

    public static LayoutPlacementSettings ReplaceTopLeft =>
        new(AdornerHorizontalPosition.Left, AdornerVerticalPosition.Top);

    public static LayoutPlacementSettings ReplaceTopRight =>
        new(AdornerHorizontalPosition.Right, AdornerVerticalPosition.Top);

    /// <summary>
    /// Top presets mirror the bottom ones with Top or TopEdge positions and identical flags.
    /// </summary>
    public static LayoutPlacementSettings TopCenter =>
        new(
            true,
            AdornerHorizontalPosition.Center,
            AdornerVerticalPosition.Top,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings TopEdgeCenter =>
        new(
            true,
            AdornerHorizontalPosition.Center,
            AdornerVerticalPosition.TopEdge,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings TopLeftEdge =>
        new(
            true,
            AdornerHorizontalPosition.LeftEdge,
            AdornerVerticalPosition.TopEdge,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings TopLeft =>
        new(
            true,
            AdornerHorizontalPosition.Left,
            AdornerVerticalPosition.Top,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings TopRightEdge =>
        new(
            true,
            AdornerHorizontalPosition.RightEdge,
            AdornerVerticalPosition.TopEdge,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    public static LayoutPlacementSettings TopRight =>
        new(
            true,
            AdornerHorizontalPosition.Right,
            AdornerVerticalPosition.Top,
            pushHorizontal: false,
            pushSymmetric: true,
            pushVertical: true
        );

    /// <summary>
    /// Chooses between the adorner path and the bare-node alignment path in the image modifier's
    /// Apply.
    /// </summary>
    public bool UseAdorner { get; }

    public AdornerVerticalPosition VerticalPosition { get; }

    /// <summary>
    /// A reference match short-circuits to true; otherwise all six stored values must be equal.
    /// </summary>
    public bool IsDataEqual(LayoutPlacementSettings other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return UseAdorner == other.UseAdorner
            && HorizontalPosition == other.HorizontalPosition
            && VerticalPosition == other.VerticalPosition
            && PushHorizontal == other.PushHorizontal
            && PushSymmetric == other.PushSymmetric
            && PushVertical == other.PushVertical;
    }

    #region Serialization

    /// <summary>
    /// Indices 0 to 5 identify the members in serialized data, so reordering or renumbering them
    /// changes how stored data is read.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LayoutPlacementSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<AdornerHorizontalPosition>(0, "HorizontalPosition");
            RegisterMember<AdornerVerticalPosition>(1, "VerticalPosition");
            RegisterMember<bool>(2, "PushHorizontal");
            RegisterMember<bool>(3, "PushSymmetric");
            RegisterMember<bool>(4, "PushVertical");
            RegisterMember<bool>(5, "UseAdorner");
        }
    }

    #endregion
}
