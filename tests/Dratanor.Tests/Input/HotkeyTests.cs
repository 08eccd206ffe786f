/*
 * Checks that a hotkey press can be claimed as handled once only, and that modifier keys combine
 * into values compared by their whole set of keys.
 */
using Dratanor.Input;
using Xunit;

namespace Dratanor.Tests.Input;

public class HotkeyTests
{
    [Fact]
    public void AKeyPressCanBeClaimedAsHandledOnlyOnce()
    {
        var args = new HotkeyPressedEventArgs(Hotkey.None);
        Assert.False(args.Handled);

        args.SetHandled();

        Assert.True(args.Handled);
        // A second claim throws, so two listeners can never both handle the same press.
        Assert.Throws<InvalidOperationException>(args.SetHandled);
    }

    [Fact]
    public void ModifierKeysCombineAndACombinationIsNotItsParts()
    {
        var ctrlShift = ModifierKey.Ctrl + ModifierKey.Shift;

        Assert.True(ctrlShift.IsCtrl && ctrlShift.IsShift && ctrlShift.Has(ModifierKey.Ctrl));
        Assert.False(ctrlShift.Has(ModifierKey.Alt));
        Assert.NotEqual(ModifierKey.Ctrl, ctrlShift);
        // The order of addition does not matter: Shift + Ctrl equals Ctrl + Shift, and the text
        // form of the combination is "Ctrl+Shift".
        Assert.Equal(ModifierKey.Shift + ModifierKey.Ctrl, ctrlShift);
        Assert.Equal("Ctrl+Shift", ctrlShift.ToString());
    }
}
