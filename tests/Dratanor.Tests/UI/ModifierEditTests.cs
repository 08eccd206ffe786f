using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.ViewModels.Modifiers;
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
        var shown = editor.FormatProperty.Value;

        editor.FormatProperty.Value = "#,##0.0";

        var changed = Assert.IsType<ExcelNumberFormatModifier>(Assert.Single(sent));
        Assert.Equal(new CompositeNumberFormatParser().ToFormatString(CompositeNumberFormat.Percent), shown);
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

        Assert.Throws<InvalidFormatException>(() => editor.FormatProperty.Value = "0.0\"\"\"");

        Assert.Empty(sent);
        Assert.Same(modifier, editor.Modifier);
    }
}
