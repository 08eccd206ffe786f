/*
 * Builds the add-in's ribbon description once, in the constructor, from configuration switches and
 * button factories, and exposes it through Tabs. The constructor assembles the main "Grunt" tab's
 * groups in display order and appends a second "Grunt Dev" tab when the DeveloperTab switch is on.
 * Every custom button is made by passing a factory type to _extensibilityElementFactory through
 * small generic helpers; the Format group instead lists built-in PowerPoint controls by name.
 * Switches are read only while building, so later changes don't reshape the tabs. The one
 * exception is group visibility: GetGroupIsVisible re-reads its switch on each call, and
 * Invalidated signals when that switch changes.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
    using Dratanor.Oak.Core.Configuration;
    using Dratanor.Office.Augmentation;
    using Dratanor.Office.Extensibility;
    using Dratanor.Office.Extensibility.Attributes;
    using Dratanor.Office.Extensibility.Elements;
    using Dratanor.Office.Extensibility.Interfaces;
    using Foundation;
    using static System.Array;
    using static System.Collections.Immutable.ImmutableArray;
    using static System.Enum;
    using static System.Globalization.CultureInfo;
    using static System.Linq.Enumerable;
    using static System.Reactive.Linq.Observable;
    using static Office.Extensibility.Attributes.BoxStyle;
    using static Office.Extensibility.Elements.RibbonLabelDisplay;

    /// <summary>
    /// Immutable ribbon layout plus a per-group visibility check. All structural decisions are made
    /// in the constructor, so an instance reflects the configuration as it was when it was created.
    /// </summary>
    public sealed class PowerPointRibbonStructure : IRibbonStructure
    {
        /// <summary>
        /// Kept after construction because Invalidated, GetGroupIsVisible and the lazy menu
        /// builders read switches after the constructor has finished.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Every CreateRibbon* helper goes through this factory, so it has to be assigned before
        /// the first helper call in the constructor.
        /// </summary>
        private readonly IExtensibilityElementFactory _extensibilityElementFactory;

        /// <summary>
        /// Maps a group id to the configuration switch that gates it. For example, "Format" is
        /// shown only while NativeFormattingInRibbon is enabled. Ids missing from this map are
        /// always visible.
        /// </summary>
        private readonly Dictionary<string, string> _groupVisibility = new Dictionary<string, string>
        {
            {"Format", "NativeFormattingInRibbon"},
        };

        /// <summary>
        /// Holds the main tab, plus the developer tab when that switch is on. Because
        /// ImmutableArray.Add returns a new array, the constructor reassigns this field instead of
        /// mutating it.
        /// </summary>
        private readonly System.Collections.Immutable.ImmutableArray<ITabsChild> _tabs;

        /// <summary>
        /// Reads each feature switch exactly once, here, to decide which buttons and groups exist.
        /// Flipping a switch afterwards has no effect on this instance's layout.
        /// </summary>
        public PowerPointRibbonStructure(
            IExtensibilityElementFactory extensibilityElementFactory,
            IConfiguration configuration)
        {
            // Assigned first because the CreateRibbon* calls below dereference this field. Moving
            // it later would make the first button creation fail.
            _extensibilityElementFactory = extensibilityElementFactory;
            // Must be set before CreateAgendaMenuItems runs at the ToArray below, since that
            // iterator reads _configuration rather than the constructor parameter.
            _configuration = configuration;

            // Children of the Insert group, in the order they will appear. Two entries are
            // optional, so the list is built step by step rather than as a fixed array.
            var insertItems = new List<IGroupChild>();

            // With both optional switches off, the Insert group holds only the visual grid button,
            // the Gantt button and the agenda split button.
            if (configuration.IsEnabled("PageObjectTemplates"))
            {
                insertItems.Add(CreateRibbonButtonElement<StartInsertTemplateFactory>());
            }

            // Always present, and it stays between the optional template and chart buttons, so the
            // button order depends on which switches are on.
            insertItems.Add(CreateRibbonButtonElement<StartCreateVisualGridFactory>());

            // Same pattern as the template check: the chart button is added only when the Charts
            // switch is enabled.
            if (configuration.IsEnabled("Charts"))
            {
                insertItems.Add(CreateRibbonButtonElement<StartCreateChartObjectFactory>());
            }

            // The Gantt button is added unconditionally, after the optional chart entry.
            insertItems.Add(CreateRibbonButtonElement<StartCreateGanttObjectFactory>());

            // ToArray runs the agenda iterator immediately, so its AgendaRestart check happens
            // once here and not each time the menu is enumerated.
            var agendaMenuButtons = CreateAgendaMenuItems().ToArray();
            // The split button's first child is the directly clickable agenda chapter button. The
            // second is a menu that takes its label visibility from its child and holds the menu
            // items built above.
            insertItems.Add(SplitButtonElement.Create(
                id: "agenda-split-button",
                size: Size.Large,
                children: new IChild[]
                    {
                        CreateRibbonUnsizedButtonElement<StartCreateAgendaChapterObjectFactory>(),
                        CreateMenuButton(
                            id: "agenda-menu",
                            label: new LabelAttributeElement("Agenda", TakesVisibilityFromChild),
                            size: Size.Large,
                            children: agendaMenuButtons)
                    }));

            // Despite its name, this list holds groups for the single main tab. Their order here
            // is the order they appear: Insert, optional Data, Format, Tools, Quick Settings,
            // Share, About.
            var tabs = new List<GroupElement>
            {
                GetInsertGroup(insertItems),
            };

            // The Data group is inserted right after Insert only when UpdateAllDataConnections is
            // enabled; otherwise Format directly follows Insert.
            if (configuration.IsEnabled("UpdateAllDataConnections"))
            {
                // GetDataGroup evaluates its own ToggleDataWarnings switch at this point.
                tabs.Add(GetDataGroup());
            }

            // The Format group is always built. Whether it is actually shown is decided later, and
            // repeatedly, by GetGroupIsVisible.
            tabs.Add(GetFormatGroup());
            // The Tools group builds the proofing-language menu from a lazy sequence, so its
            // culture check runs whenever that sequence is enumerated.
            tabs.Add(GetGruntToolsGroup());
            // Quick Settings holds three toggle-and-label rows stacked inside one box.
            tabs.Add(GetQuickSettingsGroup());
            // Builds the Share group, whose id is "Export".
            tabs.Add(GetExportGroup());
            // About comes last, holding the help menu and the licence button.
            tabs.Add(GetAboutGroup());

            // Wraps the single main tab in a one-element immutable array. The groups are filtered
            // with ExceptNulls before being materialized.
            _tabs = Create<ITabsChild>(TabElement.Create(
                        "Grunt",
                        "GruntTab",
                        "TabHome",
                        "U",
                    tabs
                    .ExceptNulls()
                    .ToArray()));

            // The developer tab is appended as a second tab, after the main one. Without this
            // switch, Tabs holds exactly one entry.
            if (configuration.IsEnabled("DeveloperTab"))
            {
                // Developer insert buttons have no switches of their own; they appear together
                // whenever the developer tab does.
                var devInsertItems = new List<IGroupChild>();
                devInsertItems.Add(CreateRibbonButtonElement<CreateStaticTableFactory>());
                devInsertItems.Add(CreateRibbonButtonElement<CreateStaticChartFactory>());
                devInsertItems.Add(CreateRibbonButtonElement<CreateNewTableFactory>());

                // This group reuses the label "Insert" but has its own id, "InsertDev", so it does
                // not clash with the main tab's Insert group.
                var devInsertGroup = GroupElement.Create(
                    "Insert",
                    "InsertDev",
                    children: devInsertItems.ToArray());
                // Both debug groups are built only inside this branch, so their factories are
                // never invoked when the developer tab is off.
                var debugGroup = GetDebugGroup();
                // Builds the Rendering group, which holds two toggles for watermark and text
                // outline.
                var debugRenderingGroup = GetDebugRenderingGroup();

                // Groups are listed as insert, rendering, then debug, which differs from the order
                // in which they were built above.
                _tabs = _tabs.Add(TabElement.Create(
                        "Grunt Dev",
                        "GruntDevTab",
                    new[] { devInsertGroup, debugRenderingGroup, debugGroup }
                    .ExceptNulls()
                    .ToArray()));
            }
        }

        /// <summary>
        /// Each value from the observed switch is mapped to Unit, so subscribers learn only that
        /// something changed. The switch watched here is the same key _groupVisibility maps Format
        /// to.
        /// </summary>
        public IObservable<Unit> Invalidated =>
            _configuration.IsEnabledObservable("NativeFormattingInRibbon")
                .Select(_ => default(Unit));

        /// <summary>
        /// Returns the array fixed by the constructor; reading it never rebuilds anything.
        /// </summary>
        public System.Collections.Immutable.ImmutableArray<ITabsChild> Tabs
        {
            get
            {
                // Safe to hand out directly because ImmutableArray cannot be modified by callers.
                return _tabs;
            }
        }

        /// <summary>
        /// Create agenda menu items
        /// Always shows, but depending on switch "AgendaRestart", a different set of items is shown
        /// </summary>
        /// <returns>menu items</returns>
        private IEnumerable<IMenuChild> CreateAgendaMenuItems()
        {
            // The chapter and table-of-contents items are yielded regardless of configuration, so
            // the agenda menu is never empty.
            yield return CreateRibbonUnsizedButtonElement<StartCreateAgendaMenuChapterObjectFactory>();

            // Second unconditional item, the table-of-contents button.
            yield return CreateRibbonUnsizedButtonElement<StartCreateAgendaMenuTableOfContentObjectFactory>();

            // Because this is an iterator, the switch is read when the sequence is enumerated, not
            // when the method is called. The constructor enumerates it once with ToArray.
            if (_configuration.IsEnabled("AgendaRestart"))
            {
                // The separator is yielded only alongside the section-agenda item, so the menu
                // never ends in a lone separator.
                yield return MenuSeperatorElement.Create("GruntAgenda-menu-separator1");

                // The section-agenda item, shown only when AgendaRestart is enabled.
                yield return CreateRibbonUnsizedButtonElement<StartCreateAgendaMenuSectionAgendaFactory>();
            }
        }

        /// <summary>
        /// Thin wrapper used by the agenda and export split buttons, where the label is supplied
        /// directly instead of coming from a factory type.
        /// </summary>
        private MenuButtonElement CreateMenuButton(
            string id,
            LabelAttributeElement label,
            Size size,
            IEnumerable<IMenuChild> children)
        {
            // Passes the id and label positionally and the size and children by name.
            return MenuButtonElement.Create(
                id,
                label,
                size: size,
                children: children);
        }

        /// <summary>
        /// Each factory type must implement both the ribbon button interface and the element
        /// factory for the matching element type. The constraint therefore stops a factory from
        /// being used with the wrong helper at compile time.
        /// </summary>
        private ButtonElement CreateRibbonButtonElement<TFactory>()
            where TFactory : IRibbonButtonFactory, IElementFactory<ButtonElement>
            => _extensibilityElementFactory.CreateButtonElement<TFactory>();

        /// <summary>
        /// Same delegation, for menu buttons whose dropdown children are built by the caller and
        /// handed over as they are.
        /// </summary>
        private MenuButtonElement CreateRibbonMenuButtonElement<TFactory>(IEnumerable<IMenuChild> children)
            where TFactory : IRibbonButtonFactory, IElementFactory<MenuButtonElement>
            => _extensibilityElementFactory.CreateMenuButtonElement<TFactory>(children);

        /// <summary>
        /// Used for every toggle in the Data, Rendering and Quick Settings groups, each paired with
        /// a separate label element.
        /// </summary>
        private ToggleButtonElement CreateRibbonToggleButtonElement<TFactory>()
            where TFactory : IRibbonToggleButtonFactory, IElementFactory<ToggleButtonElement>
            => _extensibilityElementFactory.CreateToggleButtonElement<TFactory>();

        /// <summary>
        /// Unsized buttons are the kind placed inside menus and split buttons throughout this
        /// class.
        /// </summary>
        private UnsizedButtonElement CreateRibbonUnsizedButtonElement<TFactory>()
            where TFactory : IRibbonButtonFactory, IElementFactory<UnsizedButtonElement>
            => _extensibilityElementFactory.CreateUnsizedButtonElement<TFactory>();

        /// <summary>
        /// The About group contains a help menu with a single separator after the release-notes
        /// entry, followed by the licence activation button.
        /// </summary>
        private GroupElement GetAboutGroup()
        {
            // Uses "About" as both the label and the id.
            return GroupElement.Create(
                "About",
                "About",
                children: new IGroupChild[]
                    {
                        CreateRibbonMenuButtonElement<HelpSupportMenuFactory>(new IMenuChild[]
                            {
                                CreateRibbonUnsizedButtonElement<StartGettingStartedFactory>(),
                                CreateRibbonUnsizedButtonElement<StartKnowledgebaseFactory>(),
                                CreateRibbonUnsizedButtonElement<StartReleaseNotesFactory>(),
                                MenuSeperatorElement.Create("grunt-menu-help-separator"),
                                CreateRibbonUnsizedButtonElement<StartSubmitFeedbackFactory>(),
                                CreateRibbonUnsizedButtonElement<StartContactSupportFactory>()
                            }),
                        CreateRibbonButtonElement<StartActivateLicenseFactory>()
                    });
        }

        /// <summary>
        /// An iterator, so the ToggleDataWarnings check runs when GetDataGroup materializes it.
        /// </summary>
        private IEnumerable<IGroupChild> GetDataGroupItems()
        {
            // With ToggleDataWarnings off, the Data group contains only this button.
            yield return CreateRibbonButtonElement<ShowDataConnectionsFactory>();

            // When enabled, two more children are added: a spacer label and a stacked box.
            if (_configuration.IsEnabled("ToggleDataWarnings"))
            {
                // A label element used as a spacer; it does not interact with anything.
                yield return LabelElement.Create("GruntDataQuickSettings-spacer-1", new LabelAttributeElement("", DoesNotInteractWith));
                // The outer box uses the stacked style, and the inner box lays the toggle and its
                // label out side by side. Quick Settings and Rendering follow the same pattern.
                yield return BoxElement.Create(
                    "GruntDataQuickSettings-GroupBox-parent",
                    StackGroupBoxes,
                    BoxElement.Create(
                        "GruntDataQuickSettings-GroupBox-Setting-A",
                        HorizontalStack,
                        CreateRibbonToggleButtonElement<ToggleDataWarningsFactory>(),
                        LabelElement.Create("GruntDataQuickSettings-GroupBox-Setting-A-label", new LabelAttributeElement("Show warnings", TakesVisibilityFromChild))));
            }
        }

        /// <summary>
        /// Builds the Data group; it is only called when UpdateAllDataConnections is enabled.
        /// </summary>
        private GroupElement GetDataGroup()
        {
            // Materialized once, so the switch inside GetDataGroupItems is evaluated a single time
            // per construction.
            var items = GetDataGroupItems().ToArray();
            // The label and id are both "Data".
            return GroupElement.Create(
                "Data",
                "Data",
                children: items);
        }

        /// <summary>
        /// Twelve ordinary buttons in one group, none of them behind a switch. The group is only
        /// reachable through the developer tab.
        /// </summary>
        private GroupElement GetDebugGroup()
        {
            // The button order in this array is the display order.
            return GroupElement.Create(
                    "Debug",
                    "Debug",
                    children: new IGroupChild[]
                        {
                            CreateRibbonButtonElement<DumpNativeStructureFactory>(),
                            CreateRibbonButtonElement<ShowAbstractIconsFactory>(),
                            CreateRibbonButtonElement<ShowNotificationsDebugFactory>(),
                            CreateRibbonButtonElement<ShowCollisionBoxOverlayFactory>(),
                            CreateRibbonButtonElement<ShowDebugViewFactory>(),
                            CreateRibbonButtonElement<DumpSnapshotPackageFactory>(),
                            CreateRibbonButtonElement<SaveRenderTestDataFromProjectFactory>(),
                            CreateRibbonButtonElement<SanitizeProjectFactory>(),
                            CreateRibbonButtonElement<ShowRenderGalleryFactory>(),
                            CreateRibbonButtonElement<DumpProjectFactory>(),
                            CreateRibbonButtonElement<ShowDpiDebuggerFactory>(),
                            CreateRibbonButtonElement<BakePresentationFactory>(),
                        });
        }

        /// <summary>
        /// Two stacked toggle rows, each pairing a toggle with a label that takes its visibility
        /// from the neighbouring control.
        /// </summary>
        private GroupElement GetDebugRenderingGroup()
        {
            // The id "GruntDevDebugRendering" is also the prefix of every nested box and label id.
            return GroupElement.Create(
                "Rendering",
                "GruntDevDebugRendering",
                children: new IGroupChild[]
                    {
                        BoxElement.Create(
                            "GruntDevDebugRendering-GroupBox-A-parent",
                            StackGroupBoxes,
                            BoxElement.Create(
                                "GruntDevDebugRendering-GroupBox-Setting-A",
                                HorizontalStack,
                                CreateRibbonToggleButtonElement<ToggleDebugRenderingShowWatermarkFactory>(),
                                LabelElement.Create("GruntDevDebugRendering-GroupBox-Setting-A-label", new LabelAttributeElement("Show watermark", TakesVisibilityFromChild))),
                            BoxElement.Create(
                                "GruntDevDebugRendering-GroupBox-Setting-B",
                                HorizontalStack,
                                CreateRibbonToggleButtonElement<ToggleDebugRenderingTextOutlineFactory>(),
                                LabelElement.Create("GruntDevDebugRendering-GroupBox-Setting-B-label", new LabelAttributeElement("Show text outline", TakesVisibilityFromChild))))
                    });
        }

        /// <summary>
        /// Builds a group with a single chart-conversion button.
        /// </summary>
        private GroupElement GetExperimentalTab()
        {
            // The label and id are both "Experimental".
            return GroupElement.Create(
                "Experimental",
                "Experimental",
                children: new IGroupChild[]
                    {
                        CreateRibbonButtonElement<ConvertSelectedChartFactory>()
                    });
        }

        /// <summary>
        /// Both entries are split buttons: a main dialog-opening button plus a menu of direct
        /// export actions for the selected slides, the whole presentation or a PDF.
        /// </summary>
        private IGroupChild[] GetExportGroupItems()
        {
            // Built as a list and converted to an array at the end.
            var exportItems = new List<IGroupChild>();

            // File export. The menu's factories are named through the Commands.Factories
            // namespace, unlike the mail menu's factories below.
            exportItems.Add(SplitButtonElement.Create(
                id: "export-split-button",
                size: Size.Large,
                children: new IChild[]
                    {
                        CreateRibbonUnsizedButtonElement<StartExportFileDialogFactory>(),
                        CreateMenuButton(
                            id: "export-menu",
                            label: new LabelAttributeElement("Export", TakesVisibilityFromChild),
                            size: Size.Normal,
                            children: new IMenuChild[]
                                {
                                    CreateRibbonUnsizedButtonElement<Commands.Factories.ExportSelectedSlidesCommandFactory>(),
                                    CreateRibbonUnsizedButtonElement<Commands.Factories.ExportPresentationCommandFactory>(),
                                    CreateRibbonUnsizedButtonElement<Commands.Factories.ExportPresentationAsPdfCommandFactory>()
                                })
                    }));

            // Mail export mirrors the file split button's structure. Its ids are prefixed
            // "export-mail" to stay distinct.
            exportItems.Add(SplitButtonElement.Create(
                id: "export-mail-split-button",
                size: Size.Large,
                children: new IChild[]
                    {
                        CreateRibbonUnsizedButtonElement<StartExportMailDialogFactory>(),
                        CreateMenuButton(
                            id: "export-mail-menu",
                            label: new LabelAttributeElement("Send", TakesVisibilityFromChild),
                            size: Size.Normal,
                            children: new IMenuChild[]
                                {
                                    CreateRibbonUnsizedButtonElement<ExportMailSelectedSlidesCommandFactory>(),
                                    CreateRibbonUnsizedButtonElement<ExportMailPresentationCommandFactory>(),
                                    CreateRibbonUnsizedButtonElement<ExportMailPresentationAsPdfCommandFactory>()
                                })
                    }));

            // Returns a new array on every call.
            return exportItems.ToArray();
        }

        /// <summary>
        /// Labelled "Share" but given the id "Export". Any id-based lookup, such as
        /// GetGroupIsVisible, must use "Export".
        /// </summary>
        private GroupElement GetExportGroup()
        {
            // The children come from GetExportGroupItems.
            return GroupElement.Create(
                "Share",
                "Export",
                children: GetExportGroupItems());
        }

        /// <summary>
        /// Consists entirely of PowerPoint's built-in controls referenced by their names, plus one
        /// separator. Its visibility is tied to NativeFormattingInRibbon through _groupVisibility.
        /// </summary>
        private GroupElement GetFormatGroup()
        {
            // Its id, "Format", is the key GetGroupIsVisible looks up, so renaming it would make
            // the group always visible.
            return GroupElement.Create(
                "Format",
                "Format",
                children: new IGroupChild[]
                    {
                        BoxElement.Create(
                            "GruntInsertBox",
                            StartVertical,
                            children: new IBoxChild[]
                                {
                                    Control.Create("ShapesInsertGallery", Size.Normal),
                                    Control.Create("TextBoxInsert", Size.Normal),
                                    Control.Create("PictureInsertFromFile", Size.Normal)
                                }),
                        BoxElement.Create(
                            "GruntFillOutlineFontColorBox",
                            StartVertical,
                            children: new IBoxChild[]
                                {
                                    Control.Create("ShapeFillColorPicker", Size.Normal),
                                    Control.Create("ShapeOutlineColorPicker", Size.Normal),
                                    Control.Create("FontColorPicker", Size.Normal),
                                }),
                        SeparatorElement.Create("GruntFillOutlineFontColorBoxSeparator"),
                        BoxElement.Create(
                            "grunt-tools-text-tools-box",
                            StartVertical,
                            children: new IBoxChild[]
                                {
                                    BoxElement.Create(
                                        "grunt-tools-textalign-box",
                                        HorizontalStack,
                                        children: new IBoxChild[]
                                            {
                                                Control.Create("AlignLeft", Size.Normal),
                                                Control.Create("AlignCenter", Size.Normal),
                                                Control.Create("AlignRight", Size.Normal),
                                                Control.Create("AlignJustify", Size.Normal),
                                                Control.Create("TextAlignGallery", Size.Normal)
                                            }),
                                    BoxElement.Create(
                                        "grunt-tools-font-box",
                                        HorizontalStack,
                                        children: new IBoxChild[]
                                            {
                                                Control.Create("Font", Size.Normal),
                                                Control.Create("FontSize", Size.Normal),
                                            }),
                                    BoxElement.Create(
                                        "grunt-tools-nubmer-bullets-box",
                                        HorizontalStack,
                                        children: new IBoxChild[]
                                            {
                                                Control.Create("BulletsGallery", Size.Normal),
                                                Control.Create("NumberingGallery", Size.Normal),
                                                Control.Create("LineSpacingGalleryPowerPoint", Size.Normal)
                                            })
                                })
                    });
        }

        /// <summary>
        /// Seven vertical boxes, A through G. Boxes E and F nest a horizontal row that pairs a main
        /// button with a menu button offering variants.
        /// </summary>
        private GroupElement GetGruntToolsGroup()
        {
            // The label is "Tools" and the id is "GruntTools".
            return GroupElement.Create(
                "Tools",
                "GruntTools",
                children: new IGroupChild[]
                    {
                        BoxElement.Create(
                            "GruntTools-GroupBox-A",
                            StartVertical,
                            CreateRibbonButtonElement<AlignLeftCommandFactory>(),
                            CreateRibbonButtonElement<AlignCenterCommandFactory>(),
                            CreateRibbonButtonElement<AlignRightCommandFactory>()),
                        BoxElement.Create(
                            "GruntTools-GroupBox-B",
                            StartVertical,
                            CreateRibbonButtonElement<AlignTopCommandFactory>(),
                            CreateRibbonButtonElement<AlignMiddleCommandFactory>(),
                            CreateRibbonButtonElement<AlignBottomCommandFactory>()),
                        BoxElement.Create(
                            "GruntTools-GroupBox-C",
                            StartVertical,
                            CreateRibbonButtonElement<DistributeVerticalCommandFactory>(),
                            CreateRibbonButtonElement<DistributeHorizontalCommandFactory>(),
                            CreateRibbonButtonElement<SwapCommandFactory>()),
                        BoxElement.Create(
                            "GruntTools-GroupBox-D",
                            StartVertical,
                                CreateRibbonButtonElement<StackVerticalCommandFactory>(),
                                CreateRibbonButtonElement<StackHorizontalCommandFactory>(),
                                CreateRibbonMenuButtonElement<ArrangeMenuButtonFactory>(new[]
                                    {
                                        CreateRibbonUnsizedButtonElement<BringToFrontFactory>(),
                                        CreateRibbonUnsizedButtonElement<BringForwardFactory>(),
                                        CreateRibbonUnsizedButtonElement<SendBackwardFactory>(),
                                        CreateRibbonUnsizedButtonElement<SendToBackFactory>()
                                    })),
                        BoxElement.Create(
                            "GruntTools-GroupBox-E",
                            StartVertical,
                                    BoxElement.Create(
                                        "GruntTools-GroupBox-E1",
                                        HorizontalStack,
                                        CreateRibbonButtonElement<SameSizeMainFactory>(),
                                        CreateRibbonMenuButtonElement<SameSizeMenuButtonFactory>(new[]
                                            {
                                                CreateRibbonUnsizedButtonElement<SameSizeFactory>(),
                                                CreateRibbonUnsizedButtonElement<SameWidthFactory>(),
                                                CreateRibbonUnsizedButtonElement<SameHeightFactory>()
                                            })),
                                    CreateRibbonMenuButtonElement<AutofitMenuButtonFactory>(new[]
                                        {
                                            CreateRibbonUnsizedButtonElement<AutofitFixedCommandFactory>(),
                                            CreateRibbonUnsizedButtonElement<AutofitGrowHorizontallyCommandFactory>(),
                                            CreateRibbonUnsizedButtonElement<AutofitGrowVerticallyCommandFactory>()
                                        }),
                                    CreateRibbonMenuButtonElement<MarginMenuButtonFactory>(new IMenuChild[]
                                        {
                                            CreateRibbonUnsizedButtonElement<MarginNoneCommandFactory>(),
                                            MenuSeperatorElement.Create("grunt-tools-margin-menu-separator-top"),
                                            CreateRibbonUnsizedButtonElement<MarginNarrowCommandFactory>(),
                                            CreateRibbonUnsizedButtonElement<MarginNormalCommandFactory>(),
                                            CreateRibbonUnsizedButtonElement<MarginWideCommandFactory>(),
                                            MenuSeperatorElement.Create("grunt-tools-margin-menu-separator-bottom"),
                                            CreateRibbonUnsizedButtonElement<OpenMarginControlFactory>()
                                        })),
                        BoxElement.Create(
                            "GruntTools-GroupBox-F",
                            StartVertical,
                                    BoxElement.Create(
                                        "GruntTools-GroupBox-F1",
                                        HorizontalStack,
                                        CreateRibbonButtonElement<SelectIdenticalMainCommandFactory>(),
                                        CreateRibbonMenuButtonElement<SelectSameMenuButtonFactory>(new IMenuChild[]
                                            {
                                                CreateRibbonUnsizedButtonElement<SelectIdenticalCommandFactory>(),
                                                MenuSeperatorElement.Create("grunt-tools-select-same-menu-separator"),
                                                CreateRibbonUnsizedButtonElement<SelectSameShapeTypeCommandFactory>(),
                                                CreateRibbonUnsizedButtonElement<SelectSameShapeSizeCommandFactory>(),
                                                CreateRibbonUnsizedButtonElement<SelectSameShapeColorCommandFactory>(),
                                                CreateRibbonUnsizedButtonElement<SelectSameShapeLineCommandFactory>()
                                            })),
                                    CreateRibbonButtonElement<InsertStickyNoteCommandFactory>(),
                                    CreateRibbonMenuButtonElement<SetLanguageMenuButtonFactory>(ProofingLanguageMenuButtons())),
                                BoxElement.Create(
                                "GruntTools-GroupBox-G",
                                StartVertical,
                                CreateRibbonButtonElement<ClearTextCommandFactory>())
                    });
        }

        /// <summary>
        /// Wraps the list built in the constructor. The list's order, set by the feature switches,
        /// becomes the display order.
        /// </summary>
        private GroupElement GetInsertGroup(List<IGroupChild> insertItems)
        {
            // The label and id are both "Insert".
            return GroupElement.Create(
                "Insert",
                "Insert",
                children: insertItems.ToArray());
        }

        /// <summary>
        /// Three toggle rows stacked in one parent box, all of them always present.
        /// </summary>
        private GroupElement GetQuickSettingsGroup()
        {
            // The label is "Quick Settings" and the id is "GruntQuickSettings".
            return GroupElement.Create(
                "Quick Settings",
                "GruntQuickSettings",
                children: new IGroupChild[]
                    {
                        BoxElement.Create(
                            "GruntQuickSettings-GroupBox-A-parent",
                            StackGroupBoxes,
                            BoxElement.Create(
                                "GruntQuickSettings-GroupBox-Setting-A",
                                HorizontalStack,
                                CreateRibbonToggleButtonElement<ToggleMultiSelectionEnabledForNativeShapesFactory>(),
                                LabelElement.Create("GruntQuickSettings-GroupBox-Setting-A-label", new LabelAttributeElement("Smart selection", TakesVisibilityFromChild))),
                            BoxElement.Create(
                                "GruntQuickSettings-GroupBox-Setting-B",
                                HorizontalStack,
                                CreateRibbonToggleButtonElement<ToggleExcelPastingOverriddenFactory>(),
                                LabelElement.Create("GruntQuickSettings-GroupBox-Setting-B-label", new LabelAttributeElement("Paste as Grunt", TakesVisibilityFromChild))),
                            BoxElement.Create(
                                "GruntQuickSettings-GroupBox-Setting-C",
                                HorizontalStack,
                                CreateRibbonToggleButtonElement<ToggleImprovedInsertionFactory>(),
                                LabelElement.Create("GruntQuickSettings-GroupBox-Setting-C-label", new LabelAttributeElement("Visual Insertion", TakesVisibilityFromChild)))
                            )
                    });
        }

        /// <summary>
        /// An iterator passed to the Set Language menu without being materialized. The culture
        /// check and element creation therefore run again each time the sequence is enumerated.
        /// </summary>
        private IEnumerable<IMenuChild> ProofingLanguageMenuButtons()
        {
            // Uses the culture of the thread that enumerates this sequence, which is read at
            // enumeration time.
            var computerLCID = CurrentCulture.LCID;
            // The current LCID is compared against this fixed list.
            var allLanguageLCIDs = new List<int>() { 1033, 2057, 1044, 1053, 1030, 1036, 1036, 1031 };
            // True when the current LCID is in that fixed list.
            var computerLCIDInAllLanguageLCIDs = allLanguageLCIDs.Contains(computerLCID);
            // Also requires the LCID to be a value defined on the Language enum.
            var computerLCIDInLanguageEnum = IsDefined(typeof(Dratanor.Office.Augmentation.Language), computerLCID);
            // The computer-language entry is offered only when the current LCID is not in the
            // fixed list but is defined on Language. For example, an LCID that matches the first
            // list entry gives false here, so the menu starts directly with the fixed entries.
            if (!computerLCIDInAllLanguageLCIDs && computerLCIDInLanguageEnum)
            {
                // Placed first, above a separator, so it stands apart from the fixed language
                // entries.
                yield return CreateRibbonUnsizedButtonElement<SetComputerLanguageCommandFactory>();
                // Yielded only together with the computer-language item, so the menu never starts
                // with a separator.
                yield return MenuSeperatorElement.Create("grunt-tools-proofing-language-separator-top");
            }

            // These seven entries are always present, in this order, after the optional first
            // item.
            yield return CreateRibbonUnsizedButtonElement<SetEnglishUSLanguageCommandFactory>();
            yield return CreateRibbonUnsizedButtonElement<SetEnglishUKLanguageCommandFactory>();
            yield return CreateRibbonUnsizedButtonElement<SetBokmalLanguageCommandFactory>();
            yield return CreateRibbonUnsizedButtonElement<SetSwedishLanguageCommandFactory>();
            yield return CreateRibbonUnsizedButtonElement<SetDanishLanguageCommandFactory>();
            yield return CreateRibbonUnsizedButtonElement<SetFrenchLanguageCommandFactory>();
            yield return CreateRibbonUnsizedButtonElement<SetGermanLanguageCommandFactory>();
        }

        /// <summary>
        /// Returns true for any id without an entry in _groupVisibility. Otherwise it reads the
        /// mapped switch on every call. For example, "Data" gives true, while "Format" gives the
        /// current value of NativeFormattingInRibbon.
        /// </summary>
        public bool GetGroupIsVisible(string id)
        {
            // The short-circuit || means the configuration is only consulted when the id has a
            // mapped key. That keeps key from being used when the lookup failed.
            return !_groupVisibility.TryGetValue(id, out string key) || _configuration.IsEnabled(key);
        }
    }
}
