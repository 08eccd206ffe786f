/*
 * Checks the modifier editors. A typed custom number format is parsed into the modifier's format,
 * and an unreadable one throws and leaves the modifier as it was. A rotation picked in the option
 * group survives the clearing of the previously checked option. A date format with an empty manual
 * pattern opens with no preset selected. Every edit leaves the editor through SetValueCommand,
 * which records each modifier it receives.
 */
using Dratanor.Data.Localization;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.TextRendering;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.ViewModels.Modifiers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Xunit;

namespace Dratanor.Tests.UI;

public class ModifierEditTests
{
    [Fact]
    public void ATypedCustomNumberFormatBecomesTheModifiersFormat()
    {
        var modifier = ExcelNumberFormatModifier.Create(ModifierKey.CreateUnique()).WithNumberFormat(CompositeNumberFormat.Percent);
        var editor = new ExcelNumberFormatModifierVM(modifier);
        var sent = new List<IModifier>();
        editor.SetValueCommand = new RelayCommand<IModifier>(sent.Add);
        // The format text is captured before the edit, so it can be checked against the parser's
        // string for Percent.
        var shown = editor.FormatProperty.Value;

        editor.FormatProperty.Value = "#,##0.0";

        var changed = Assert.IsType<ExcelNumberFormatModifier>(Assert.Single(sent));
        Assert.Equal(new CompositeNumberFormatParser().ToFormatString(CompositeNumberFormat.Percent), shown);
        // The changed modifier keeps the original key, so it replaces the original rather than
        // being added alongside it.
        Assert.Equal(modifier.ModifierCore.Key, changed.ModifierCore.Key);
        Assert.Equal("#,##0.0", new CompositeNumberFormatParser().ToFormatString(changed.NumberFormat));
    }

    [Fact]
    public void AnUnreadableCustomNumberFormatIsRefusedAndTheModifierKeepsItsFormat()
    {
        var modifier = ExcelNumberFormatModifier.Create(ModifierKey.CreateUnique()).WithNumberFormat(CompositeNumberFormat.Percent);
        var editor = new ExcelNumberFormatModifierVM(modifier);
        var sent = new List<IModifier>();
        editor.SetValueCommand = new RelayCommand<IModifier>(sent.Add);

        // The parser throws InvalidFormatException. Nothing is sent, and editor.Modifier still
        // points to the same instance.
        Assert.Throws<InvalidFormatException>(() => editor.FormatProperty.Value = "0.0\"\"\"");

        Assert.Empty(sent);
        Assert.Same(modifier, editor.Modifier);
    }

    [Fact]
    public void ARotationPickedInTheGroupStaysTheModifiersRotationWhenTheGroupClearsThePreviousOne()
    {
        var modifier = new TextRotationModifier(ModifierCore.Create(), ModableValue<double>.Manual(0.0));
        var editor = new TextRotationModifierVM(modifier);
        var sent = new List<IModifier>();
        editor.SetValueCommand = new RelayCommand<IModifier>(sent.Add);
        var rotation = (TextRotationPropertyEditVM)editor.RotationProperty.Content;

        // The view's option group checks the picked option, then clears the one checked before.
        rotation.Is90 = true;
        // Clearing Is0 after Is90 is set must not send 0. The last modifier sent still holds 90.
        rotation.Is0 = false;

        Assert.Equal(90.0, Assert.IsType<TextRotationModifier>(sent.Last()).TextRotation.Value);
    }

    [Fact]
    public void ADateFormatWithAnEmptyManualPatternOpensWithNoPresetSelected()
    {
        var modifier = DateTimeFormatModifier.Default.WithPattern(ModableValue<string>.Manual(""))
            .WithLocalization(ModableValue<LocalizationInfo>.Manual(LocalizationInfo.Invariant));

        var editor = new DateTimePatternPropertyEditVM(modifier, null!, new DateTimePresetContainer(), new DateTimeInvariantTextRenderer(),
            SettingMode.Automatic, SettingMode.Manual);

        // An empty manual pattern matches no preset in the container, so SelectedOption stays
        // null.
        Assert.Null(editor.SelectedOption);
    }
}
