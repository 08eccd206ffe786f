namespace Dratanor.Office.Augmentation.Types
{
  /// <summary>
  /// Whether the text of a range is set as superscript: not at all, throughout, or in part.
  /// </summary>
  public enum Superscript
  {
    None,
    Partial,
    Complete
  }
}
