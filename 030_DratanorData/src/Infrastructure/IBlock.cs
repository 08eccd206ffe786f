/*
 * A content block that renders to plain text, restyles its text through a function, and accepts
 * localization info.
 */
using System;
using Dratanor.Data.Localization;

namespace Dratanor.Data.Infrastructure;

public interface IBlock : IDataEquatable<IBlock, ContentConfig> {
  string ToPlainText();
  IBlock TransformStyle(Func<TextStyle, TextStyle> transformation);
  IBlock WithLocalizationInfo(LocalizationInfo localizationInfo);
}
