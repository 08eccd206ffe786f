namespace Dratanor.Office.Augmentation
{
  /// <summary>
  /// The soft edge effect of a shape: its preset and radius in points.
  /// </summary>
  public sealed record SoftEdge(SoftEdgeType Type, float Radius)
  {
    public static SoftEdge None { get; } = new SoftEdge(default, 0);
  }
}
