/*
 * Finds a free spot for an object on a page. An empty position is first replaced by a default
 * rectangle centred across the page. Any rectangle-based position that is close to an existing
 * object's position is then shifted diagonally, step by step, until no object is close. Positions
 * that are not rectangle-based are checked once and returned unchanged.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Positioning;

public sealed class PageObjectPositioning : IPageObjectPositioning
{
    private static Rectangle BumpBounds(Rectangle bounds)
    {
        // Shifts the rectangle 12 units right and 12 units down and keeps its size, so (10, 20,
        // 100, 50) becomes (22, 32, 100, 50).
        return new Rectangle(bounds.X + 12d, bounds.Y + 12d, bounds.Width, bounds.Height);
    }

    private static IPositionDefinition BumpPosition(IPositionDefinition position)
    {
        return position switch
        {
            IBoundsDefinition boundsDefinition => CustomPositionDefinition.Create(BumpBounds(boundsDefinition.Bounds)),
            _ => position
        };
    }

    private static Rectangle CalculateBounds(PageSettings pageSettings)
    {
        var borderRelativeWidth = 0.5;
        var width = pageSettings.Width;
        var height = pageSettings.Height;
        var innerWidth = width * borderRelativeWidth;
        var innerHeight = height * borderRelativeWidth;
        // For an 800 by 600 page the inner size is 400 by 300, x is (800 - 400) / 2 = 200 and y is
        // 0.6 * (600 - 300) = 180, so 60% of the vertical slack lies above the rectangle.
        var goldenRatioHeight = 0.6 * (height - innerHeight);

        return new Rectangle((width - innerWidth) / 2d, goldenRatioHeight, innerWidth, innerHeight);
    }

    private static bool IsPositionOccupied(Page page, IPositionDefinition position)
    {
        return page.Objects.Any(x => x.Position.IsCloseTo(position));
    }

    public IPositionDefinition GetNextLegalPosition(Page page, IPositionDefinition position)
    {
        if (position is EmptyPositionDefinition)
        {
            position = CustomPositionDefinition.Create(CalculateBounds(page.Settings));
        }

        while (IsPositionOccupied(page, position))
        {
            var positionBumped = BumpPosition(position);

            // A position that is not rectangle-based comes back as the same instance, so this
            // reference comparison ends the loop instead of spinning forever on an occupied spot.
            if (positionBumped == position)
            {
                break;
            }

            position = positionBumped;
        }

        return position;
    }
}
