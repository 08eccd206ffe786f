using System.Collections.Immutable;
using System.Reflection;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.ContextMenus.Items;
using Xunit;

namespace Dratanor.Tests.UI;

/// <summary>
/// Which entries a page object's context menu gets for what is selected: the menus' item
/// factories, as the window's interface handler asks them. The items build their WPF menu entries
/// only when the menu opens, so the entries are checked by kind.
/// </summary>
public class ContextMenuItemsTests
{
    // No menu is opened here, so no command is baked.
    private sealed class NoCommands : IStatefulCommandHandlerContainer
    {
        public IStatefulCommandHandler Bake<TCommand>(TCommand command) => throw new InvalidOperationException("No menu was opened.");
    }

    private sealed class EmptySelection : ISelectionPipeline
    {
        public PageSelection LastInput => PageSelection.Empty;
        public PageSelectionResult LastResult => new(PageSelection.Empty, null!, ImmutableArray<IPageObjectSelectionResult>.Empty);
        public PageSelectionResult Preview(PageSelection input) => LastResult;
        public void Push(PageSelection input) { }
        public IDisposable Subscribe(IObserver<PageSelectionResult> observer) => System.Reactive.Disposables.Disposable.Empty;
    }

    // A project result that holds no page object: every lookup finds nothing.
    public class EmptyProjectResult : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
            targetMethod!.ReturnType.IsValueType ? Activator.CreateInstance(targetMethod.ReturnType) : null;
    }

    private static readonly PageObjectKey s_key = PageObjectKey.CreateUnique();

    private static Type[] Kinds(IEnumerable<IContextMenuItem> items) => items.Select(x => x.GetType()).ToArray();

    [Fact]
    public void ATableSelectionGetsTheEntriesOfWhatIsSelected()
    {
        var factory = new TableObjectContextMenuItemsFactory();
        var commands = new NoCommands();
        var selection = new EmptySelection();

        Assert.Equal([typeof(MergeCellsMenuItem)], Kinds(factory.GetCellMenuItems(s_key, commands, selection, null!)));
        Assert.Equal([typeof(InsertColumnsMenuItem), typeof(DuplicateColumnsMenuItem)], Kinds(factory.GetColumnMenuItems(s_key, commands, selection, null!)));
        Assert.Equal([typeof(InsertRowsMenuItem), typeof(DuplicateRowsMenuItem)], Kinds(factory.GetRowMenuItems(s_key, commands, selection, null!)));
        Assert.Equal([typeof(DuplicatePageObjectMenuItem), typeof(DeletePageObjectMenuItem)], Kinds(factory.GetTableObjectMenuItems(s_key, commands, DispatchProxy.Create<IResultInspector, EmptyProjectResult>())));
    }

    [Fact]
    public void AChartNotInTheProjectResultGetsNoAuxiliariesOnlyDuplicateAndDeleteAsAGanttChart()
    {
        var results = DispatchProxy.Create<IResultInspector, EmptyProjectResult>();
        var factory = new ChartObjectContextMenuItemsFactory(results, DispatchProxy.Create<IProjectPipeline, EmptyProjectResult>());

        var items = factory.GetChartObjectContextMenuItems(s_key, new NoCommands());

        Assert.Equal([typeof(DuplicatePageObjectMenuItem), typeof(DeletePageObjectMenuItem)], Kinds(items));
        Assert.Equal(Kinds(items), Kinds(new GanttObjectContextMenuItemsFactory().GetGanttObjectContextMenuItems(s_key, new NoCommands())));
    }
}
