/*
 * Exercises the rectangle, point and vector value types together with the validation extensions:
 * intersection and union with the Empty rectangle, clamping into bounds, signed distance,
 * collision tolerance, vector arithmetic and rotation, and argument checks that name the argument
 * that failed.
 */
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Xunit;

namespace Dratanor.Tests.Library;

public class GeometryTests
{
    [Fact]
    public void DisjointRectanglesIntersectInAZeroSizedRectangleButAnEmptyOneGivesEmpty()
    {
        var left = new Rectangle(0, 0, 2, 4);
        var right = new Rectangle(5, 1, 2, 4);

        var meeting = left.Intersect(right);

        Assert.False(meeting.IsEmpty);
        // The x ranges 0..2 and 5..7 do not overlap, so the result starts at x 5 with a width
        // clamped to 0. The y ranges 0..4 and 1..5 share 1..4, which gives y 1 and height 3.
        Assert.Equal(new Rectangle(5, 1, 0, 3), meeting);
        Assert.True(left.Intersect(Rectangle.Empty).IsEmpty);
        // Rectangle.Empty and the default value are empty, unlike the zero-width rectangle above.
        Assert.True(default(Rectangle).IsEmpty);
    }

    [Fact]
    public void EmptyIsTheIdentityOfTheSurroundingRectangle()
    {
        var a = new Rectangle(1, 2, 3, 4);
        var b = new Rectangle(-1, 5, 1, 1);

        Assert.Equal(a, Rectangle.Empty.SurroundingRectangle(a));
        Assert.Equal(a, a.SurroundingRectangle(Rectangle.Empty));
        // a spans x 1..4 and y 2..6, and b spans x -1..0 and y 5..6. Together they span x -1..4
        // and y 2..6, which is width 5 and height 4.
        Assert.Equal(new Rectangle(-1, 2, 5, 4), a.SurroundingRectangle(b));
        // From builds the bounding box of its points. These points are two corners of a and the
        // top-left corner of b, and b's far corner (0, 6) lies inside that box.
        Assert.Equal(Rectangle.From([new Point(1, 2), new Point(4, 6), new Point(-1, 5)]), a.SurroundingRectangle(b));
    }

    [Fact]
    public void ClampingKeepsARectangleInsideAndCentresOneThatDoesNotFit()
    {
        var bounds = new Rectangle(0, 0, 10, 10);

        // The rectangle fits, so it is only pushed in: x 9 becomes 10 - 3 = 7, and y -2 becomes 0.
        Assert.Equal(new Rectangle(7, 0, 3, 3), new Rectangle(9, -2, 3, 3).ClampToRectangle(bounds));
        // Width 12 does not fit into 10, so the rectangle is centred: x = (10 - 12) / 2 = -1. Its
        // height does fit, so y 4 is kept.
        Assert.Equal(new Rectangle(-1, 4, 12, 2), new Rectangle(30, 4, 12, 2).ClampToRectangle(bounds));
    }

    [Fact]
    public void DistanceIsNegativeInsideZeroOnTheEdgeAndEuclideanAtACorner()
    {
        var rect = new Rectangle(0, 0, 10, 4);

        // Point (3, 1) lies 3, 7, 1 and 3 units from the left, right, top and bottom edges. The
        // nearest edge is 1 unit away, and inside points count negative.
        Assert.Equal(-1, rect.DistanceTo(new Point(3, 1)));
        Assert.Equal(0, rect.DistanceTo(new Point(10, 2)));
        // The point lies 3 units past the right edge and 4 units below the bottom edge, so its
        // distance is to the corner (10, 4): sqrt(9 + 16) = 5.
        Assert.Equal(5, rect.DistanceTo(new Point(13, 8)));
    }

    [Fact]
    public void CollisionNeedsMoreOverlapThanTheTolerance()
    {
        var a = new Rectangle(0, 0, 10, 10);
        var touching = new Rectangle(10, 0, 5, 5);
        var shallow = new Rectangle(9.5, 0, 10, 10);

        // Rectangles that only share an edge overlap by 0. That does not count as a collision,
        // although IntersectsWith below counts it.
        Assert.False(a.CollidesWith(touching));
        Assert.True(a.CollidesWith(shallow));
        // The overlap is 0.5. That is enough with the default tolerance, but it is not more than a
        // tolerance of 1.
        Assert.False(a.CollidesWith(shallow, 1));
        Assert.True(a.IntersectsWith(touching));
    }

    [Fact]
    public void PointsMoveByVectorsAndTheirDifferenceIsAVector()
    {
        var start = new Point(1, 2);
        var end = start + new Vector(3, 4);

        Assert.Equal(new Point(4, 6), end);
        // The difference of two points is the vector (3, 4), whose length is 5.
        Assert.Equal(5, (end - start).Length());
        Assert.Equal(start, end - new Vector(3, 4));
        // At t = 0.5 the interpolation lands halfway from Zero to (3, 4).
        Assert.Equal(new Vector(1.5, 2), Vector.Lerp(0.5, Vector.Zero, new Vector(3, 4)));
    }

    [Fact]
    public void RotatingTheReferenceByTheAngleBetweenGivesTheOtherDirection()
    {
        // Radar labels store DegreesBetween(offset, spoke) and place themselves with
        // spoke.Rotate(angle), so the two must be inverse.
        var spoke = Vector.DirectionFromEuler(-90);
        var offset = new Vector(3, -3);

        // The spoke points straight up as (0, -1), and the offset (3, -3) lies 45 degrees from it.
        var angle = Vector.DegreesBetween(offset, spoke);
        // Rotating the unit spoke by that angle and scaling it by the offset's length, 3 *
        // sqrt(2), has to give the offset back.
        var back = spoke.Rotate(angle) * offset.Length();

        Assert.Equal(new Vector(0, -1).X, spoke.X, 12);
        Assert.Equal(new Vector(0, -1).Y, spoke.Y, 12);
        Assert.Equal(45, angle, 9);
        Assert.Equal(offset.X, back.X, 9);
        Assert.Equal(offset.Y, back.Y, 9);
    }

    [Fact]
    public void ValidationRejectsNonFiniteCoordinatesNamingTheArgument()
    {
        var start = new Point(double.NaN, 0);

        // No name is passed, yet the exception names the variable the method was called on.
        var error = Assert.Throws<ArgumentOutOfRangeException>(() => start.ValidateArgument());

        Assert.Equal("start", error.ParamName);
        Assert.Equal(new Point(1, 2), new Point(1, 2).ValidateArgument());
        // NotNegative refuses -1.0 for the argument named "minimum".
        Assert.Throws<ArgumentOutOfRangeException>(() => (-1.0).ValidateArgument("minimum", Validation.DoubleValidation.NotNegative));
        // A positive value this small passes NotNegative, and the returned value equals 0.0.
        Assert.Equal(0.0, 1e-300.ValidateArgument("minimum", Validation.DoubleValidation.NotNegative));
    }
}
