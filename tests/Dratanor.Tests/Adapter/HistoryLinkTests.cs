using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.ContextMenus.Items;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The presentation's undo and redo reach the session's history through the history link its session binder holds.
/// </summary>
public sealed class HistoryLinkTests
{
    [Fact]
    public void An_add_in_step_opens_a_host_undo_entry_whose_undo_and_redo_move_the_project_in_step()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        using var binding = window.BindSession();
        var (chart, _) = WindowCommandTests.AddChart(window);
        var uiManager = new UIManager(window.Session, new ApplicationLogger());
        uiManager.SetCommandHandlerContainer(window.Commands);
        ChartLegendObject[] Legends() => window.Page.Objects.OfType<ChartLegendObject>().ToArray();
        var deck = window.Host.Deck;
        var before = new Dictionary<string, string>(deck.Tags);

        new ChartObjectAddLegendMenuItem(chart, uiManager).CreateViewModel().Toggle();
        Assert.Single(Legends());
        Assert.Equal(1, deck.UndoEntries);
        var after = new Dictionary<string, string>(deck.Tags);

        // The host's undo takes back the entry's tags, and the undo command syncs the presentation's history.
        void HostMovesTo(Dictionary<string, string> tags)
        {
            deck.Tags.Clear();
            foreach (var tag in tags) deck.Tags[tag.Key] = tag.Value;
            deck.Presentation.SyncHistory();
        }

        HostMovesTo(before);
        Assert.Empty(Legends());
        HostMovesTo(after);
        Assert.Equal(chart.Structure.PlotDefinition.Key, Assert.Single(Legends()).PlotKey);
    }
}
