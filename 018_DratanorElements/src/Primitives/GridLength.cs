using Dratanor.Serialization.Composites;

namespace Dratanor.Elements.Primitives;

/// <summary>
/// The size of a grid row or column: a fixed length, a share of the rest (star) or its content's size (auto).
/// </summary>
public readonly record struct GridLength(double Value, GridUnitType GridUnitType)
{
    public static GridLength Auto { get; } = new(1, GridUnitType.Auto);

    public static GridLength Star { get; } = new(1, GridUnitType.Star);

    public bool IsAuto => GridUnitType == GridUnitType.Auto;

    public bool IsStar => GridUnitType == GridUnitType.Star;

    public bool IsAbsolute => GridUnitType == GridUnitType.Pixel;

    /// <summary>
    /// Table dimensions and Gantt columns store their sizes through it.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GridLength>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<double>(0, nameof(Value));
            RegisterMember<GridUnitType>(1, nameof(GridUnitType));
        }
    }
}
