namespace Dratanor.Office.Augmentation
{
  /// <summary>Interface used by extension methods to expose ShapeX
  /// and selected ShapeRange Fill features.</summary>
  public interface IFeatureFill
  {
    /// <summary>
    /// Setting this replaces the whole fill brush of the shape or range.
    /// </summary>
    IFillBrush Fill { get; set; }
  }
}
