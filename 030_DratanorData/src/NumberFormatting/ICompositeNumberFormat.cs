/*
 * Picks a format section based on the value being formatted, and returns a copy with other
 * localization info.
 */
using System;

namespace Dratanor.Data.NumberFormatting;

public interface ICompositeNumberFormat : IEquatable<ICompositeNumberFormat> {
  NumberFormatLocalizationInfo LocalizationInfo { get; }

  NumberFormatSection GetFormat(double value);
  ICompositeNumberFormat WithLocalizationInfo(NumberFormatLocalizationInfo localizationInfo);
}
