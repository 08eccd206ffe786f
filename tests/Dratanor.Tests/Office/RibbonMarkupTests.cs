/*
 * Renders element trees with ElementsRenderer and compares the markup text exactly. The tests show
 * how each element factory maps its arguments to attributes and which callback names the renderer
 * writes for dynamic attributes. They also cover how empty containers close and which out-of-range
 * enum values the factories reject.
 */
using Dratanor.Office.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.ContextMenus;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Office.Primitives;
using Dratanor.Office.Repurposing;
using Xunit;

namespace Dratanor.Tests.Office;

public class RibbonMarkupTests
{
    /// <summary>
    /// Renders each root in the given order and concatenates the results, as the second test shows
    /// with a tab followed by a ribbon.
    /// </summary>
    private static string Render(params IElement[] roots) => new ElementsRenderer().Render(roots);

    [Fact]
    public void ARibbonDefinitionRendersAsNestedMarkupWithCallbacksAndBuiltInIds()
    {
        // showScreenTip set to true adds getScreentip. With showSuperTip and showKeyTip false, no
        // supertip or keytip callback is written.
        var swap = ButtonElement.Create("Swap", new LabelAttributeElement("Swap", RibbonLabelDisplay.Visible), Size.Large,
            showScreenTip: true, showSuperTip: false, showKeyTip: false);
        // Children render in the order given. A ButtonMsoElement refers to a built-in control by
        // idMso and gets no callbacks.
        var group = GroupElement.Create("Tools", "ToolsGroup", false, false, false,
            new IGroupChild[] { swap, SeparatorElement.Create("Sep1"), ButtonMsoElement.Create("Copy", Size.Normal) });
        var root = new RibbonRootElement();
        // The tab's last string becomes insertAfterMso, which places the custom tab after a
        // built-in tab.
        root.Add(new TabsElement(new ITabsChild[] { TabElement.Create("Grunt", "GruntTab", "TabHome", group) }));

        Assert.Equal(
            "<ribbon><tabs>" +
            "<tab label=\"Grunt\" id=\"GruntTab\" insertAfterMso=\"TabHome\">" +
            "<group id=\"ToolsGroup\" label=\"Tools\" getVisible=\"GetGroupIsVisible\">" +
            "<button getEnabled=\"GetEnabled\" getImage=\"ImageCallback\" id=\"Swap\" label=\"Swap\" getScreentip=\"GetScreentip\"" +
            " showLabel=\"true\" size=\"large\" onAction=\"ActionButtonCallback\" />" +
            "<separator id=\"Sep1\" />" +
            "<button idMso=\"Copy\" size=\"normal\" />" +
            "</group></tab></tabs></ribbon>",
            Render(root));
    }

    [Fact]
    public void EmptyContainersCloseThemselvesAndGroupsWithoutChildrenAreDropped()
    {
        // A group with no children is never created: the factory returns null rather than an
        // element.
        Assert.Null(GroupElement.Create("Empty", "EmptyGroup", true, true, true, new IGroupChild[0]));

        // A null child leaves the tab without content.
        var tab = TabElement.Create("Grunt", "GruntTab", (ITabChild)null);

        // Elements with no content render as self-closing tags.
        Assert.Equal("<tab label=\"Grunt\" id=\"GruntTab\" /><ribbon />", Render(tab, new RibbonRootElement()));
    }

    [Fact]
    public void AHiddenLabelStillWritesABlankLabelButTurnsShowLabelOff()
    {
        // RibbonLabelDisplay.None sets ShowLabel to false. The renderer still writes the label, as
        // a single space, together with showLabel false.
        var hidden = new LabelAttributeElement("Align", RibbonLabelDisplay.None);
        var menu = MenuButtonElement.Create("AlignMenu", hidden, false, false, true, Size.Normal,
            new IMenuChild[] { MenuSeperatorElement.Create("AlignSep", "Edges") });

        Assert.False(hidden.ShowLabel);
        Assert.Equal(
            "<menu id=\"AlignMenu\" getImage=\"ImageCallback\" getKeytip=\"GetKeytip\" label=\" \" getShowImage=\"GetShowImage\"" +
            " showLabel=\"false\" itemSize=\"normal\"><menuSeparator id=\"AlignSep\" title=\"Edges\" /></menu>",
            Render(menu));
        // A display value outside the enum is rejected in the constructor with
        // NotSupportedException.
        Assert.Throws<System.NotSupportedException>(() => new LabelAttributeElement("x", (RibbonLabelDisplay)42));
    }

    [Fact]
    public void RepurposedCommandsPickTheirCallbackByControlType()
    {
        var commands = new CommandCollectionElement();
        // Both control types use RepurposedCommandButtonCallback, and DisabledDefaultRibbon also
        // gets a getEnabled callback.
        commands.Add(CommandElement.Create(RepurposedCommandID.Paste, RepurposableControlType.Button));
        commands.Add(CommandElement.Create(RepurposedCommandID.NextSlideCommand_PowerPoint, RepurposableControlType.DisabledDefaultRibbon));

        Assert.Equal(
            "<commands>" +
            "<command idMso=\"Paste\" onAction=\"RepurposedCommandButtonCallback\" />" +
            "<command idMso=\"NextSlideCommand_PowerPoint\" onAction=\"RepurposedCommandButtonCallback\" getEnabled=\"GetEnabled\" />" +
            "</commands>",
            Render(commands));
        // An unknown control type fails at creation with InvalidOperationException, before
        // anything is rendered.
        Assert.Throws<System.InvalidOperationException>(
            () => CommandElement.Create(RepurposedCommandID.Paste, (RepurposableControlType)99));
    }

    [Fact]
    public void ContextMenusExtendTheHostMenusByTheirIdMso()
    {
        // The context menu value is rendered as the host's idMso: Slide becomes ContextMenuFrame,
        // so the children are added to that existing menu.
        var menus = new ContextMenusElement(new IContextMenusChild[]
        {
            ContextMenuElement.Create(PowerPointContextMenuIdMso.Slide, MenuSeperatorElement.Create("TemplatesSep")),
        });

        Assert.Equal(
            "<contextMenus><contextMenu idMso=\"ContextMenuFrame\"><menuSeparator id=\"TemplatesSep\" /></contextMenu></contextMenus>",
            Render(menus));
        // An undefined menu value throws ArgumentException.
        Assert.Throws<System.ArgumentException>(
            () => ContextMenuElement.Create((PowerPointContextMenuIdMso)99));
    }
}
