/*
 * Drives the Ribbon callback object the way the host would. A fake root handler is built from
 * named members, wrapped in SyncContextPowerPointRibbonHandler and handed to Ribbon along with the
 * shared test services. One test takes the custom UI markup and checks that invalidations arriving
 * before RibbonLoaded are dropped. The other checks that presses and enabled queries reach the
 * handler with the window from the control's context, and that handler exceptions end in the
 * services instead of escaping.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Office;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Office.Primitives;
using Dratanor.Office.Repurposing;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Xunit;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.Office;

/// <summary>The add-in's ribbon handler as the composition hands it in: custom and repurposed commands.</summary>
public interface IRootRibbonHandler : Dratanor.Office.Augmentation.IRibbonHandler, IRepurposedRibbonCommandHandler { }

public class RibbonTests
{
    /// <summary>
    /// The services act as error handler and release tracker, and the tests read their Handled and
    /// Released lists.
    /// </summary>
    private readonly TestServices _services = new();
    /// <summary>
    /// Pushing a control id here plays the handler's RibbonButtonInvalidated stream.
    /// </summary>
    private readonly Subject<string> _buttonInvalidated = new();
    private readonly List<string> _calls = new();

    /// <summary>The ribbon over the PowerPoint handler that moves calls onto the add-in's thread, as the add-in builds it.</summary>
    private Ribbon Start(params (string Name, object Value)[] root)
    {
        // The other invalidation streams never fire, so only button invalidations reach the
        // ribbon.
        var handler = FakeHost.Create<IRootRibbonHandler>(("RibbonInvalidated", Observable.Never<Unit>()),
            ("RibbonButtonInvalidated", _buttonInvalidated), ("RibbonToggleButtonInvalidated", Observable.Never<string>()),
            ("RepurposedCommandInvalidated", Observable.Never<RepurposedCommandID>()));
        // Each pair sets or replaces a member of the fake handler before the ribbon is built, so
        // the callbacks given here are the ones the ribbon calls.
        foreach (var (name, value) in root)
            FakeHost.Of(handler).Members[name] = value;
        return new Ribbon(new SyncContextPowerPointRibbonHandler(new SynchronizationContext(), _services, handler), _services, _services);
    }

    private static MSO.IRibbonControl Control(string id, object context) =>
        FakeHost.Create<MSO.IRibbonControl>(("Id", id), ("Context", context));

    private static PPT.DocumentWindow Window(int hwnd) => FakeHost.Create<PPT.DocumentWindow>(("HWND", hwnd));

    [Fact]
    public void TheHostGetsTheHandlersRibbonInACustomUIThatLoadsBackAndControlsAreRefreshedOnlyOnceLoaded()
    {
        var root = new RibbonRootElement();
        root.Add(new TabsElement(new ITabsChild[] { TabElement.Create("Grunt", "GruntTab", (ITabChild)null) }));
        var ribbon = Start(("GetStructure", (Func<IEnumerable<IElement>>)(() => new IElement[] { root })));
        var refreshed = new List<string>();
        var ui = FakeHost.Create<MSO.IRibbonUI>(("InvalidateControl", (Action<string>)refreshed.Add));

        // The result is the handler's structure inside a customUI element whose onLoad points back
        // to RibbonLoaded.
        var xml = ribbon.GetCustomUI("Microsoft.PowerPoint.Presentation");
        // This invalidation is sent before RibbonLoaded, while the ribbon has no IRibbonUI yet, so
        // Early never reaches InvalidateControl.
        _buttonInvalidated.OnNext("Early");
        ribbon.RibbonLoaded(ui);
        _buttonInvalidated.OnNext("Swap");

        Assert.Equal(
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine +
            "<customUI xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\" onLoad=\"RibbonLoaded\">" + Environment.NewLine +
            "<ribbon><tabs><tab label=\"Grunt\" id=\"GruntTab\" /></tabs></ribbon></customUI>" + Environment.NewLine, xml);
        // Only the invalidation sent after loading refreshed its control.
        Assert.Equal(new[] { "Swap" }, refreshed);
    }

    [Fact]
    public void AButtonPressReachesTheHandlerWithItsWindowAndHandlerFaultsNeverReachTheHost()
    {
        // The handler throws for Broken; the ribbon must catch that exception and pass it to the
        // services.
        var ribbon = Start(
            ("OnCustomButtonPressed", (Action<string, IntPtr?>)((id, hwnd) =>
                { _calls.Add($"{id} in {hwnd}"); if (id == "Broken") throw new InvalidOperationException(id); })),
            ("GetCustomButtonEnabled", (Func<string, IntPtr?, bool>)((id, hwnd) => { _calls.Add($"custom {id}"); return true; })),
            ("GetRepurposedCommandEnabled", (Func<RepurposedCommandID, IntPtr?, bool>)((id, hwnd) => { _calls.Add($"built-in {id}"); return true; })));
        var window = Window(42);
        var press = Control("Swap", window);
        var broken = Control("Broken", Window(7));

        ribbon.ActionButtonCallback(press);
        ribbon.ActionButtonCallback(broken);
        // Swap with a window goes to the custom handler, and Paste, a repurposed command id, goes
        // to GetRepurposedCommandEnabled. A context that is not a window, or is null, returns
        // false without calling the handler.
        var enabled = (ribbon.GetEnabled(Control("Swap", window)), ribbon.GetEnabled(Control("Paste", window)),
            ribbon.GetEnabled(Control("Swap", new object())), ribbon.GetEnabled(Control("Swap", null)));

        // The calls arrive in order: both presses with their window handles 42 and 7, then only
        // the two enabled queries that had a window.
        Assert.Equal(new[] { "Swap in 42", "Broken in 7", "custom Swap", "built-in Paste" }, _calls);
        Assert.Equal((true, true, false, false), enabled);
        // Two errors are handled: the Broken exception and one raised for the non-window context.
        // The null context adds none.
        Assert.Equal(new[] { "Broken", "Expected a document window" }, _services.Handled.Select(e => e.Message));
        // The controls and the window COM objects are released once the callbacks have used them.
        Assert.Contains(press, _services.Released);
        Assert.Contains(broken, _services.Released);
        Assert.Contains(window, _services.Released);
    }
}
