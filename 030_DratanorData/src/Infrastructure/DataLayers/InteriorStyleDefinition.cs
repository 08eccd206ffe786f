using System;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Definition of an interior style.
/// </summary>
public sealed record InteriorStyleDefinition(
    Int32? BackgroundColorIndex,
    Int32? LeftBorderIndex,
    Int32? TopBorderIndex,
    Int32? RightBorderIndex,
    Int32? BottomBorderIndex)
{
    /// <summary>
    /// Gets a value indicating whether this style element carries no definition at all.
    /// </summary>
    public Boolean IsEmpty() => BackgroundColorIndex == null
                                && LeftBorderIndex == null
                                && TopBorderIndex == null
                                && RightBorderIndex == null
                                && BottomBorderIndex == null;
}
