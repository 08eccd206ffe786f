using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.DocumentModel.Templating;

/// <summary>
/// A position given by a rectangle on the page.
/// </summary>
public interface IBoundsDefinition : IPositionDefinition
{
    Rectangle Bounds { get; }

    /// <summary>
    /// The same kind of position with other bounds.
    /// </summary>
    IBoundsDefinition WithBounds(Rectangle bounds);
}
