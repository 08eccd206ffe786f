/*
 * A contract for turning actions on a numeric field into new DoubleT values: small and large
 * steps, horizontal drag, and culture-aware typed text. It also covers formatting a value and
 * choosing a text selection.
 */
using System.Globalization;
using Dratanor.Library.Serializable;

namespace Dratanor.UI.WpfControls {
  public interface INumericInputController {
    DoubleT DecreaseLarge(DoubleT initialValue);
    DoubleT DecreaseSmall(DoubleT initialValue);
    DoubleT EvaluateDrag(DoubleT initialValue, double horizontalDistance, bool isLargeChange);
    DoubleT EvaluateInput(string input, DoubleT initialValue, CultureInfo culture);
    DoubleT IncreaseLarge(DoubleT initialValue);
    DoubleT IncreaseSmall(DoubleT initialValue);
    string Print(DoubleT value, CultureInfo culture);
    TextSelection SelectText(string text, DoubleT value, CultureInfo culture);
  }
}
