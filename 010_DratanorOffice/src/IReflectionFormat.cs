namespace Dratanor.Office
{
    /// <summary>
    /// The reflection effect of a shape.
    /// </summary>
    public interface IReflectionFormat
    {
        float Blur { get; set; }

        float Offset { get; set; }

        float Size { get; set; }

        float Transparency { get; set; }

        ReflectionType Type { get; set; }
    }
}
