/*
 * Immutable value describing a two-colour pattern fill, compared with other fill brushes by value.
 */
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.Office.Augmentation
{
  /// <summary>
  /// A pattern in two colours with one transparency for both.
  /// </summary>
  public sealed class PatternBrush : IFillBrush
  {
    public PatternBrush(PatternType pattern, OfficeRGB foreColor, OfficeRGB backColor, float transparency)
    {
      Pattern = pattern;
      ForeColor = foreColor;
      BackColor = backColor;
      Transparency = transparency;
    }

    public PatternType Pattern { get; }

    public OfficeRGB ForeColor { get; }

    public OfficeRGB BackColor { get; }

    public float Transparency { get; }

    /// <summary>
    /// Equal only to another PatternBrush with the same pattern, the same two colours and exactly
    /// the same transparency. Any other brush kind, or null, is unequal.
    /// </summary>
    public bool Equals(IFillBrush other) =>
      other is PatternBrush brush && brush.Pattern == Pattern && brush.ForeColor.Equals(ForeColor)
      && brush.BackColor.Equals(BackColor) && brush.Transparency == Transparency;

    public override bool Equals(object obj) => Equals(obj as IFillBrush);

    /// <summary>
    /// Transparency is left out of the hash. Brushes that differ only in transparency share a hash
    /// but still compare unequal.
    /// </summary>
    public override int GetHashCode() => (int)Pattern ^ ForeColor.GetHashCode() ^ BackColor.GetHashCode();
  }
}
