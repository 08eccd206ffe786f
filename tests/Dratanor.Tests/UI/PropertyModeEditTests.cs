/*
 * Checks how PropertyModeEditVM keeps a number editor and a mode selector in step and sends the
 * combined value through SetValueCommand, and how SelectPropertyEditVM maps values to options.
 * Create builds an editor with a 0 to 100 range and Automatic and Manual as its modes. It records
 * every sent value in a list, so each test reads what left the editor from that list.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Xunit;

namespace Dratanor.Tests.UI;

public class PropertyModeEditTests
{
    private static (PropertyModeEditVM<double> editor, NumberPropertyEditVM number, List<ModableValue<double>> sent) Create(ModableValue<double> value)
    {
        // The 0 to 100 range is what the clamping test relies on: a typed 250 becomes 100.
        var number = new NumberPropertyEditVM(value.Value) { MinValue = 0, MaxValue = 100 };
        var sent = new List<ModableValue<double>>();
        var editor = new PropertyModeEditVM<double>(value, number, SettingMode.Automatic, SettingMode.Manual)
        {
            SetValueCommand = new RelayCommand<ModableValue<double>>(sent.Add)
        };
        return (editor, number, sent);
    }

    [Fact]
    public void AnEditedNumberKeepsTheModeAndAPickedModeKeepsTheNumber()
    {
        var (editor, number, sent) = Create(ModableValue.Create(12.0, SettingMode.Automatic));

        // The number change is sent with the current Automatic mode, and the later mode pick is
        // sent with the 40 already typed, so two values arrive in that order.
        number.Value = 40;
        var selector = (SettingModeSelectorVM<SettingMode>)editor.ModeSelector;
        selector.SelectedMode = SettingMode.Manual;

        Assert.Equal(new[] { ModableValue.Create(40.0, SettingMode.Automatic), ModableValue.Create(40.0, SettingMode.Manual) }, sent);
    }

    [Fact]
    public void ATypedValueOutsideTheRangeIsClampedBeforeItIsSent()
    {
        var (_, number, sent) = Create(ModableValue.Manual(5.0));

        number.Value = 250;

        Assert.Equal(100, number.Value);
        Assert.Equal(ModableValue.Manual(100.0), Assert.Single(sent));
    }

    [Fact]
    public void AValueSetElsewhereIsShownWithoutBeingSentBack()
    {
        var (editor, number, sent) = Create(ModableValue.Manual(5.0));

        // UpdateValue is the path for a value set elsewhere: it refreshes both the number and the
        // selected mode without invoking SetValueCommand.
        editor.UpdateValue(ModableValue.Create(7.0, SettingMode.Automatic));

        Assert.Empty(sent);
        Assert.Equal(7, number.Value);
        Assert.Equal(SettingMode.Automatic, ((SettingModeSelectorVM<SettingMode>)editor.ModeSelector).SelectedMode);
    }

    [Fact]
    public void SelectingAnOptionSendsItsValueAndAnUnknownValueClearsTheSelection()
    {
        var sent = new List<string>();
        var select = new SelectPropertyEditVM<string>("b", new[] { OptionVM.Create("a", "A"), OptionVM.Create("b", "B") })
        {
            SetValueCommand = new RelayCommand<string>(sent.Add)
        };
        Assert.Equal("B", select.SelectedOption.Name);

        // Picking option a sends "a"; UpdateValue with "z", which no option holds, clears
        // SelectedOption and sends nothing.
        select.SelectedOption = select.Options[0];
        select.UpdateValue("z");

        Assert.Equal(new[] { "a" }, sent);
        Assert.Null(select.SelectedOption);
    }
}
