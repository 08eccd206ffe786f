namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A position on the page, in points.
/// </summary>
public sealed record Point(double X, double Y);
