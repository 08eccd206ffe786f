namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A size on the page, in points.
/// </summary>
public sealed record Size(double Width, double Height);
