/*
 * Describes three ribbon drop-downs, for fonts, font sizes and number-format presets. Each pairs a
 * DropDownID with an ImmutableArray of its options, so the option lists cannot be altered through
 * these interfaces.
 */
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
  /// <summary>
  /// Gathers all three drop-down descriptions behind one provider, so a caller reaches each through
  /// a single object.
  /// </summary>
  public interface IRibbonDropDownProvider
  {
    IFontOptionsDropDown FontOptionsDropDown { get; }

    IFontSizeOptionsDropDown FontSizeOptionsDropDown { get; }

    INumberFormatPresetOptionsDropDown NumberFormatPresetOptionsDropDown { get; }
  }

  public interface IFontOptionsDropDown
  {
    string DropDownID { get; }

    ImmutableArray<FontOption> FontOptions { get; }
  }

  public interface IFontSizeOptionsDropDown
  {
    string DropDownID { get; }

    ImmutableArray<FontSizeOption> FontSizeOptions { get; }
  }

  public interface INumberFormatPresetOptionsDropDown
  {
    string DropDownID { get; }

    ImmutableArray<NumberFormatPresetOption> PresetOptions { get; }
  }
}
