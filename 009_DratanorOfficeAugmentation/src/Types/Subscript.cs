namespace Dratanor.Office.Augmentation.Types
{
  /// <summary>
  /// Whether the text of a range is set as subscript: not at all, throughout, or in part.
  /// </summary>
  public enum Subscript
  {
    None,
    Partial,
    Complete
  }
}
