using System.Drawing;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint;

/// <summary>
/// A finished rendering: the hash it was made for, the image file that holds it and the bounds the
/// shape takes.
/// </summary>
public sealed record PowerPointGraphicsResult(string Hash, string FilePath, RectangleF Bounds);
