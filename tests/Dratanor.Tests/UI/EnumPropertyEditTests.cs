/*
 * Checks EnumPropertyEditVM over SettingMode. The test covers the option names, the initial
 * selection, which changes send a value, and the refusal of a value with no matching option.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Xunit;

namespace Dratanor.Tests.UI;

public class EnumPropertyEditTests
{
    [Fact]
    public void OptionsCarryTheDescriptionsAndOnlyAPickIsSentOn()
    {
        var sent = new List<SettingMode>();
        var editor = new EnumPropertyEditVM<SettingMode>(SettingMode.Manual)
        {
            SetValueCommand = new RelayCommand<SettingMode>(sent.Add)
        };

        // The names listed here are the options' display names, not necessarily the enum member
        // names.
        Assert.Equal(new[] { "Automatic", "Manual", "Default" }, editor.Options.Select(x => x.Name));
        Assert.Equal(SettingMode.Manual, editor.SelectedOption.Value);

        editor.UpdateValue(SettingMode.Inherit);
        // UpdateValue moves the editor to a new value without sending anything. Only a pick by the
        // user goes through SetValueCommand.
        Assert.Empty(sent);

        editor.SelectedOption = editor.Options.First();
        Assert.Equal(new[] { SettingMode.Automatic }, sent);
        // The cast value 64 matches no option, so UpdateValue throws.
        Assert.Throws<InvalidOperationException>(() => editor.UpdateValue((SettingMode)64));
    }
}
