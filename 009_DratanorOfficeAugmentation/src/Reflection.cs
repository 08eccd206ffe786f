namespace Dratanor.Office.Augmentation
{
  /// <summary>
  /// The reflection effect of a shape.
  /// </summary>
  public sealed record Reflection(ReflectionType Type, float Blur, float Offset, float Size, float Transparency)
  {
    public static Reflection None { get; } = new Reflection(default, 0, 0, 0, 0);
  }
}
