/*
 * Checks the line height editor of ParagraphStyleModifierVM. Its controller parses typed text with
 * a unit into a DoubleT. Assigning the parsed value sends a changed modifier through
 * SetValueCommand. Unreadable text yields the previous value, and values out of range are clamped.
 */
using System.Globalization;
using Dratanor.Library.Commands;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.ViewModels.Modifiers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Xunit;

namespace Dratanor.Tests.UI;

public class ParagraphStyleEditTests
{
    /// <summary>
    /// Builds the editor from the default modifier and casts the line height content to its numeric
    /// editor. It returns the editor together with the list that records each modifier sent.
    /// </summary>
    private static (NumericInputPropertyEditVM Editor, List<IModifier> Sent) LineHeightEditor()
    {
        var editor = new ParagraphStyleModifierVM(ParagraphStyleModifier.Default);
        var sent = new List<IModifier>();
        editor.SetValueCommand = new RelayCommand<IModifier>(sent.Add);
        return ((NumericInputPropertyEditVM)editor.LineHeightProperty.Content, sent);
    }

    [Fact]
    public void ATypedLineHeightBecomesTheModifiersLineHeightInItsUnit()
    {
        var (editor, sent) = LineHeightEditor();

        // "150 %" becomes 1.5 as a Proportion, and "18 pt" becomes 18 as Points. Each assignment
        // sends one modifier.
        editor.Value = editor.Controller.EvaluateInput("150 %", editor.Value, CultureInfo.InvariantCulture);
        editor.Value = editor.Controller.EvaluateInput("18 pt", editor.Value, CultureInfo.InvariantCulture);

        Assert.Equal(2, sent.Count);
        Assert.Equal(new DoubleT(1.5, DoubleTypeHint.Proportion), Assert.IsType<ParagraphStyleModifier>(sent[0]).LineHeight.Value);
        Assert.Equal(new DoubleT(18, DoubleTypeHint.Points), Assert.IsType<ParagraphStyleModifier>(sent[1]).LineHeight.Value);
        // Print turns the value back into the same "18 pt" text.
        Assert.Equal("18 pt", editor.Controller.Print(editor.Value, CultureInfo.InvariantCulture));
    }

    [Fact]
    public void AnUnreadableLineHeightKeepsTheValueAndOneOutOfRangeIsClamped()
    {
        var (editor, _) = LineHeightEditor();
        var shown = editor.Value;

        // Text that cannot be read, whether the number before the unit or the whole entry, gives
        // back the value passed in.
        Assert.Equal(shown, editor.Controller.EvaluateInput("abc %", shown, CultureInfo.InvariantCulture));
        Assert.Equal(shown, editor.Controller.EvaluateInput("1.2.3", shown, CultureInfo.InvariantCulture));
        // 900 % is clamped to 5.0 as a Proportion, and 2000 pt is clamped to 1400 as Points.
        Assert.Equal(new DoubleT(5.0, DoubleTypeHint.Proportion), editor.Controller.EvaluateInput("900 %", shown, CultureInfo.InvariantCulture));
        Assert.Equal(new DoubleT(1400, DoubleTypeHint.Points), editor.Controller.EvaluateInput("2000 pt", shown, CultureInfo.InvariantCulture));
    }
}
