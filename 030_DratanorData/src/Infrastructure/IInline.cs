/*
 * A styled inline text piece; WithTextStyle returns it with a replaced style.
 */
using Dratanor.Data.Localization;

namespace Dratanor.Data.Infrastructure;

public interface IInline : IDataEquatable<IInline, ContentConfig> {
  TextStyle TextStyle { get; }
  string ToPlainText();
  IInline WithTextStyle(TextStyle textStyle);
}
