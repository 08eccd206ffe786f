/*
 * Builds the editor view model for one modifier applied to a page object. CreateViewModel first
 * gathers the context any editor may need: the window's active page and its font family source,
 * the page object behind the given key, a font source picked by that object's rendering strategy,
 * and a color swatch source and color scheme resolver made for this call. It then switches on the
 * modifier's runtime type and gives each editor only the services and context that editor takes.
 * Any type not matched falls back to an empty editor. The injected services are held for the
 * factory's lifetime and are shared by every editor it creates.
 */
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Data.Naming;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.ViewModels.Modifiers;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// A factory for creating view entities to edit <see cref="IModifier"/>s.
    /// </summary>
    public sealed class ModifierViewModelFactory : IModifierViewModelFactory
    {
        #region Members

        /// <summary>
        /// A factory rather than a scheme resolver; CreateViewModel calls its Create on every call
        /// and passes the result to the continuous fill and chart editors.
        /// </summary>
        private readonly IColorSchemeResolverFactory _colorSchemeResolverFactory;
        /// <summary>
        /// A factory as well; its Create result is made per CreateViewModel call and handed to most
        /// editors that show colors.
        /// </summary>
        private readonly IColorSwatchSourceFactory _colorSourceFactory;
        /// <summary>
        /// Passed on only to ChartModifierVM.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Passed on only to ChartModifierVM.
        /// </summary>
        private readonly IDimensionNaming _dimensionNaming;
        /// <summary>
        /// Passed on only to SimpleFlagModifierVM.
        /// </summary>
        private readonly IFlagRepository _flagRepository;
        /// <summary>
        /// Either this whole repository or its SystemFonts view becomes the font source for an
        /// editor, depending on how the target page object renders.
        /// </summary>
        private readonly ISessionFontRepository _fontRepository;
        /// <summary>
        /// Passed on only to GaugeModifierVM, together with _thumbnailGenerator.
        /// </summary>
        private readonly IGaugeDefinitionViewModelFactory _gaugeDefinitionFactory;
        private readonly IHotkeyListener _hotkeyListener;
        /// <summary>
        /// Passed on only to LogoModifierVM.
        /// </summary>
        private readonly ILogoResolver _logoResolver;
        /// <summary>
        /// Passed on only to ChartModifierVM.
        /// </summary>
        private readonly IModifierObserver _modifierObserver;
        /// <summary>
        /// Passed on only to DateTimeFormatModifierVM, which also receives the resolved page
        /// object.
        /// </summary>
        private readonly IModifierUtilities _modifierUtilities;
        private readonly IModifierValueSourceObserverFactory _modifierValueSourceObserverFactory;
        /// <summary>
        /// This field and the two plot definition fields below are passed on only to
        /// ChartModifierVM.
        /// </summary>
        private readonly IPlotDefinitionFactory _plotDefinitionFactory;
        private readonly IPlotDefinitionInspector _plotDefinitionInspector;
        private readonly IPlotDefinitionVIewModelFactory _plotDefinitionViewModelFactory;
        /// <summary>
        /// Used to find the active page in the session's project on every CreateViewModel call.
        /// </summary>
        private readonly IProjectInspection _projectInspection;
        private readonly IProjectPipeline _projectPipeline;
        /// <summary>
        /// Resolves page object keys in GetPageObject and is also handed to the conditional, data
        /// and chart editors.
        /// </summary>
        private readonly IResultInspector _resultInspector;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IThumbnailGenerator _thumbnailGenerator;
        private readonly IViewModelFactory _viewModelFactory;
        /// <summary>
        /// Source of the current session's project and of the active page key.
        /// </summary>
        private readonly IWindow _window;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Called by IoC
        /// </summary>
        public ModifierViewModelFactory(IGaugeDefinitionViewModelFactory gaugeDefinitionFactory, IPlotDefinitionVIewModelFactory plotDefinitionViewModelFactory, IFlagRepository flagRepository, ISessionFontRepository fontRepository, IThumbnailGenerator thumbnailGenerator, IPlotDefinitionFactory plotDefinitionFactory, IModifierUtilities modifierUtilities, IModifierObserver modifierObserver, IDimensionNaming dimensionNaming, IHotkeyListener hotkeyListener, ILogoResolver logoResolver, IViewModelFactory viewModelFactory, IModifierValueSourceObserverFactory modifierValueSourceObserverFactory, IProjectPipeline projectPipeline, ISelectionPipeline selectionPipeline, IProjectInspection projectInspection, IWindow window, IColorSwatchSourceFactory colorSourceFactory, IColorSchemeResolverFactory colorSchemeResolverFactory, IResultInspector resultInspector, IPlotDefinitionInspector plotDefinitionInspector, IConfiguration configuration)
        {
            // A null argument for a service checked with ?? throw raises ArgumentNullException
            // here. The modifier observer, dimension naming, view model factory, value source
            // observer factory, project inspection, color source factory, result inspector, plot
            // definition inspector and configuration are stored as passed, without this check.
            _gaugeDefinitionFactory = gaugeDefinitionFactory ?? throw new ArgumentNullException(nameof(gaugeDefinitionFactory));
            _plotDefinitionViewModelFactory = plotDefinitionViewModelFactory ?? throw new ArgumentNullException(nameof(plotDefinitionViewModelFactory));
            _flagRepository = flagRepository ?? throw new ArgumentNullException(nameof(flagRepository));
            _fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
            _thumbnailGenerator = thumbnailGenerator ?? throw new ArgumentNullException(nameof(thumbnailGenerator));
            _plotDefinitionFactory = plotDefinitionFactory ?? throw new ArgumentNullException(nameof(plotDefinitionFactory));
            _modifierUtilities = modifierUtilities ?? throw new ArgumentNullException(nameof(modifierUtilities));
            _modifierObserver = modifierObserver;
            _dimensionNaming = dimensionNaming;
            _hotkeyListener = hotkeyListener ?? throw new ArgumentNullException(nameof(hotkeyListener));
            _logoResolver = logoResolver ?? throw new ArgumentNullException(nameof(logoResolver));
            _viewModelFactory = viewModelFactory;
            _modifierValueSourceObserverFactory = modifierValueSourceObserverFactory;
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _projectInspection = projectInspection;
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _colorSourceFactory = colorSourceFactory;
            _colorSchemeResolverFactory = colorSchemeResolverFactory ?? throw new ArgumentNullException(nameof(colorSchemeResolverFactory));
            _resultInspector = resultInspector;
            _plotDefinitionInspector = plotDefinitionInspector;
            _configuration = configuration;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Turns a key into its page object through the result inspector. A key with no result
        /// raises ArgumentException, with the key in the message, rather than returning null, so
        /// callers never receive a missing object.
        /// </summary>
        private IPageObject GetPageObject(PageObjectKey pageObjectKey)
        {
            var pageObjectResult = _resultInspector.FindPageObjectResult(pageObjectKey);

            if (pageObjectResult != null)
                return pageObjectResult.PageObject;

            throw new ArgumentException($"Could not find a page object with the key [{pageObjectKey}]");
        }

        /// <summary>
        /// Preconditions: the window must have an active page that exists in the session's project,
        /// and pageObjectKey must resolve to a result. Otherwise an exception is thrown before any
        /// editor is built. These lookups run before the type switch, so they apply even to
        /// modifiers whose editor uses none of them. commands goes only to editors that take it.
        /// </summary>
        public IPropertyEditVM<IModifierResult, IModifier> CreateViewModel(IModifier modifier, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
        {
            // The project is read here only to look up the active page below.
            var project = _window.Session.Project;
            var colorSourceFactory = _colorSourceFactory.Create();
            var colorSchemeResolver = _colorSchemeResolverFactory.Create();
            // ActivePageKey is nullable. With no active page there is nothing to read font
            // families from, so the call stops with InvalidOperationException.
            var activePageKey = _window.ActivePageKey;

            if (activePageKey == null)
                throw new InvalidOperationException("No active page");

            // The page is looked up by the active key's Value. A key that names no page in the
            // project also ends in InvalidOperationException.
            var page = _projectInspection.FindPage(project, activePageKey.Value);

            if (page == null)
                throw new InvalidOperationException("Could not find page for key");

            // Font families come from the active page's settings. The chevron, shape, icon, header
            // underline, conditional discrete, style conditional and gauge editors receive them.
            var fontFamilySource = page.Settings.GetFontFamilySource();
            // Used for the rendering strategy check just below and passed to the date time format
            // editor.
            var pageObject = GetPageObject(pageObjectKey);
            // Page objects rendered as SVG are offered only the system fonts, since they take
            // the SystemFonts view of the repository; every other strategy gets the full session
            // font repository.
            var fontSource = PageObjectMigrationModule.RenderingStrategyForPageObject(pageObject) == PageObjectRenderingStrategy.AsSvg ? _fontRepository.SystemFonts : _fontRepository;

            // Type patterns are tested top to bottom, so a modifier that matches several cases
            // gets the editor of the first one. A null modifier matches no type pattern and
            // reaches the default case.
            switch (modifier)
            {
                case FillModifier fillModifier:
                    return new FillModifierVM(colorSourceFactory, fillModifier);

                case FillConditionalDiscreteModifier fillConditionalDiscreteModifier:
                    // The discrete conditional editors here, for font color, image and icon, and
                    // the style conditional editor all get the same wide context: colors, fonts,
                    // the page object key, the project and selection pipelines, commands, the
                    // result inspector and the value source factories. Only the style conditional
                    // editor takes them in a different argument order.
                    return new FillConditionalDiscreteModifierVM(fillConditionalDiscreteModifier, colorSourceFactory, fontSource, fontFamilySource, pageObjectKey, _projectPipeline, _viewModelFactory, _modifierValueSourceObserverFactory, commands, _selectionPipeline, _resultInspector);

                case FontColorConditionalDiscreteModifier fontColorConditionalDiscreteModifier:
                    return new FontColorConditionalDiscreteModifierVM(fontColorConditionalDiscreteModifier, colorSourceFactory, fontSource, fontFamilySource, pageObjectKey, _projectPipeline, _viewModelFactory, _modifierValueSourceObserverFactory, commands, _selectionPipeline, _resultInspector);
                    
                case FillConditionalContinuousModifier fillConditionalContinuousModifier:
                    // Unlike the discrete variants, this editor gets a color scheme resolver and
                    // no fonts, commands or selection pipeline.
                    return new FillConditionalContinuousModifierVM(colorSourceFactory, colorSchemeResolver, _projectPipeline, _viewModelFactory, _modifierValueSourceObserverFactory, fillConditionalContinuousModifier, pageObjectKey);
                    
                case BorderModifier borderModifier:
                    // This editor is built through the view model factory and set up with the page
                    // object key and the modifier's key, not with the modifier instance.
                    // CharacterStyleModifierVM and AlignmentModifierVM are built the same way. For
                    // those three, modifier.GetKey() and the pattern variable's GetKey() are calls
                    // on the same object.
                    return _viewModelFactory.Create<BorderModifierVM>(x => x.Set(pageObjectKey, modifier.GetKey()));

                case FillAlternatingModifier fillAlternatingModifier:
                    return new FillAlternatingModifierVM(colorSourceFactory, fillAlternatingModifier);

                case ChartElementStyleModifier chartElementStyleModifier:
                    // Several editors, this one included, take only the modifier itself and need
                    // no shared context.
                    return new ChartElementStyleModifierVM(chartElementStyleModifier);

                case CharacterStyleModifier characterStyleModifier:
                    return _viewModelFactory.Create<CharacterStyleModifierVM>(x => x.Set(pageObjectKey, modifier.GetKey()));

                case ParagraphStyleModifier paragraphStyleModifier:
                    return new ParagraphStyleModifierVM(paragraphStyleModifier);

                case ClearModifier clearModifier:
                    return new ClearModifierVM(clearModifier);

                case FunnelPlotModifier funnelPlotModifier:
                    return new FunnelPlotModifierVM(colorSourceFactory, funnelPlotModifier);

                case HarveyBallModifier harveyBallModifier:
                    // The Harvey ball, gauge, rating gauge, flag and logo editors all receive the
                    // page object key with the view model factory and the value source observer
                    // factory.
                    return new HarveyBallModifierVM(colorSourceFactory, harveyBallModifier, pageObjectKey, _viewModelFactory, _modifierValueSourceObserverFactory);

                case GaugeModifier gaugeModifier:
                    // The only case that uses the gauge definition factory and the thumbnail
                    // generator.
                    return new GaugeModifierVM(colorSourceFactory, gaugeModifier, _gaugeDefinitionFactory, pageObjectKey, _viewModelFactory, _modifierValueSourceObserverFactory, _thumbnailGenerator, fontFamilySource);

                case RatingGaugeModifier ratingGaugeModifier:
                    return new RatingGaugeModifierVM(colorSourceFactory, ratingGaugeModifier, pageObjectKey, commands, _viewModelFactory, _modifierValueSourceObserverFactory);

                case ChevronModifier chevronModifier:
                    return new ChevronModifierVM(chevronModifier, colorSourceFactory, fontSource, fontFamilySource);

                case FillDarknessModifier fillDarknessModifier:
                    return new FillDarknessModifierVM(fillDarknessModifier);

                case FillLightnessModifier fillLightnessModifier:
                    return new FillLightnessModifierVM(fillLightnessModifier);

                case ShapeModifier shapeModifier:
                    return new ShapeModifierVM(shapeModifier, colorSourceFactory, fontSource, fontFamilySource);

                case ModifierGroup modifierGroup:
                    // A group gets the page object key and the view model factory but not the
                    // modifier factory itself.
                    return new ModifierGroupVM(modifierGroup, pageObjectKey, _viewModelFactory);

                case ImageConditionalDiscreteModifier imageConditionalDiscreteModifier:
                    return new ImageConditionalDiscreteModifierVM(imageConditionalDiscreteModifier, colorSourceFactory, fontSource, fontFamilySource, pageObjectKey, _projectPipeline, _viewModelFactory, _modifierValueSourceObserverFactory, commands, _selectionPipeline, _resultInspector);

                case NumberFormatModifier numberFormatModifier:
                    return new NumberFormatModifierVM(numberFormatModifier);

                case ExcelNumberFormatModifier excelNumberFormatModifier:
                    return new ExcelNumberFormatModifierVM(excelNumberFormatModifier);

                case DateTimeFormatModifier dateTimeFormatModifier:
                    // The only editor that receives the resolved page object rather than its key.
                    return new DateTimeFormatModifierVM(dateTimeFormatModifier, pageObject, _modifierUtilities);

                case PaddingModifier paddingModifier:
                    return new PaddingModifierVM(paddingModifier);

                case MarginModifier marginModifier:
                    return new MarginModifierVM(marginModifier);

                case IconModifier iconModifier:
                    return new IconModifierVM(iconModifier, colorSourceFactory, fontSource, fontFamilySource, pageObjectKey, _projectPipeline, _viewModelFactory, _modifierValueSourceObserverFactory, commands, _selectionPipeline, _resultInspector);

                case DataModifier dataModifier:
                    // Gets the project pipeline and result inspector but no colors or fonts.
                    return new DataModifierVM(dataModifier, pageObjectKey, _projectPipeline, _resultInspector, commands);

                case StyleConditionalModifier styleConditionalModifier:
                    return new StyleConditionalModifierVM(styleConditionalModifier, colorSourceFactory, fontSource, fontFamilySource, pageObjectKey, _projectPipeline, commands, _selectionPipeline, _resultInspector, _viewModelFactory, _modifierValueSourceObserverFactory);

                case SimpleIconModifier simpleIconModifier:
                    return new SimpleIconModifierVM(simpleIconModifier, colorSourceFactory, commands);

                case HeaderUnderlinedModifier headerUnderlinedModifier:
                    return new HeaderUnderlinedModifierVM(headerUnderlinedModifier, colorSourceFactory, fontSource, fontFamilySource);

                case SizeModifier sizeModifier:
                    return new SizeModifierVM(sizeModifier);

                case AlignmentModifier alignmentModifier:
                    return _viewModelFactory.Create<AlignmentModifierVM>(x => x.Set(pageObjectKey, alignmentModifier.GetKey()));

                case FlagModifier flagModifier:
                    return new FlagModifierVM(flagModifier, pageObjectKey, _viewModelFactory, _modifierValueSourceObserverFactory);

                case SimpleFlagModifier simpleFlagModifier:
                    // Gets the flag repository, unlike FlagModifierVM above, which takes the page
                    // object key and the value source factory instead.
                    return new SimpleFlagModifierVM(simpleFlagModifier, _flagRepository, commands, _viewModelFactory);

                case SimpleImageModifier simpleImageModifier:
                    return new SimpleImageModifierVM(simpleImageModifier, _projectPipeline, commands);

                case MergeCellModifier mergeCellModifier:
                    return new MergeCellModifierVM(mergeCellModifier);

                case ChartModifier chartModifier:
                    // The chart editor takes the widest set of services, and it is the only
                    // consumer of the dimension naming, modifier observer, plot definition
                    // services and configuration.
                    return new ChartModifierVM(chartModifier, pageObjectKey, colorSourceFactory, colorSchemeResolver, _dimensionNaming, _projectPipeline, _selectionPipeline, _plotDefinitionInspector, _modifierObserver, _plotDefinitionFactory, _plotDefinitionViewModelFactory, commands, _resultInspector, _configuration);

                case TextRotationModifier textRotationModifier:
                    return new TextRotationModifierVM(textRotationModifier);

                case LogoModifier logoModifier:
                    return new LogoModifierVM(logoModifier, pageObjectKey, commands, _logoResolver, _viewModelFactory, _modifierValueSourceObserverFactory);
                    
                default:
                    // Any modifier whose type matches none of the cases above, null included, is
                    // wrapped in an EmptyModifierVM, so the method never returns null.
                    return new EmptyModifierVM(modifier);
            }
        }

        #endregion Methods
    }
}
