namespace Dratanor.Elements.VectorPath;

/// <summary>
/// Class describing the geometry of a shape to be rendered in the vector
/// coordinate system.
/// </summary>
public sealed class PathData : IPathGeometry
{
    /// <summary>
    /// Defaults to even-odd fill on a 24 by 24 box.
    /// </summary>
    public static PathData Create(
        string data,
        FillRule fillRule = FillRule.EvenOdd,
        double width = 24,
        double height = 24)
    {
        return new PathData(fillRule, data, width, height);
    }

    public PathData(FillRule fillRule, string data, double width, double height)
    {
        Data = data;
        FillRule = fillRule;
        Width = width;
        Height = height;
        // Computed once in the constructor. Later assignments to Data do not update it.
        IsEmpty = string.IsNullOrEmpty(data);
    }

    /// <summary>
    /// Gets or sets the geometry description string.
    /// </summary>
    public string Data { get; set; }

    /// <summary>
    /// Specifies how the intersecting areas of geometry are combined to form the area of the composite geometry.
    /// </summary>
    public FillRule FillRule { get; }

    /// <summary>
    /// Height of the path
    /// </summary>
    public double Height { get; }

    /// <summary>
    /// Determines if the Data property is empty.
    /// </summary>
    public bool IsEmpty { get; }

    /// <summary>
    /// Width of the path
    /// </summary>
    public double Width { get; }

    public PathGeometry ToGeometry()
    {
        // Always parses on a 24 by 24 box, ignoring Width, Height and FillRule.
        return PathGeometryParser.Parse(Data, 24, 24);
    }
}
