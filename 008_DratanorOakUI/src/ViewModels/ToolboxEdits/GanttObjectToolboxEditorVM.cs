/*
 * Builds the toolbox editors for one Gantt chart: a colour scheme selector, plus a typeface editor
 * and a font size editor that both work on all of the chart's text through one shared text target.
 * A result subscription copies scheme changes from the document back into the selector. The
 * subscription and the two font editors go into one disposable, and each Set replaces that
 * disposable. The three editor properties are raised one by one after they have all been built.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    /// <summary>
    /// The toolbox a Gantt chart opens with: its colour scheme, and the typeface and font size of
    /// all its text.
    /// </summary>
    public sealed class GanttObjectToolboxEditorVM : ViewModelBase, IGanttObjectToolboxEditorVM, IDisposable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;
        /// <summary>
        /// Holds the subscription and font editors of the latest Set; assigning a new value
        /// disposes the previous one.
        /// </summary>
        private readonly SerialDisposable _subscription = new SerialDisposable();
        private readonly IViewModelFactory _viewModelFactory;

        public GanttObjectToolboxEditorVM(IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector, IProjectPipeline projectPipeline)
        {
            _viewModelFactory = viewModelFactory;
            _commands = commands;
            _resultInspector = resultInspector;
            _projectPipeline = projectPipeline;
        }

        public ColorSchemeSelectorVM ColorSchemeProperty { get; private set; }

        public ToolboxTypefaceEditVM FontProperty { get; private set; }

        public IToolboxFontSizePropertyVM FontSizeProperty { get; private set; }

        /// <summary>
        /// The editors are built anew on each call; the font family source is the page's, which the
        /// typeface editor finds itself.
        /// </summary>
        public void Set(PageObjectKey pageObjectKey, IColorSchemeResolver colorSchemeResolver, IColorSwatchSource colorSource, IFontFamilySource fontFamilySource)
        {
            // One target is shared by the typeface and font size sources, so both read and write
            // the same selection: all of the chart's text.
            var textTarget = new AllTextCustomizationTarget();
            // A key with no Gantt result throws before any editor is replaced.
            var ganttObject = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey)?.GanttObject
                ?? throw new InvalidOperationException($"No Gantt chart has the key [{pageObjectKey}]");

            // The initial scheme is taken from the Gantt object itself; the command sends the
            // resolver along with the pointer and the page object key.
            ColorSchemeProperty = new ColorSchemeSelectorVM(
                ganttObject.ColorScheme,
                _projectPipeline,
                colorSchemeResolver,
                colorSource.ToConverter(),
                DiscreteBrushRowPreference.SingleRow,
                pointer => _commands.Bake(new SetGanttColorSchemeCommand(pointer, pageObjectKey, colorSchemeResolver)).Execute());

            // Both font editors come from the factory, which injects their services, and each is
            // then bound to a source built for this key.
            FontProperty = _viewModelFactory.Create<ToolboxTypefaceEditVM>(vm =>
                vm.Set(new GanttToolboxTypefaceSource(pageObjectKey, _commands, _resultInspector, textTarget)));

            FontSizeProperty = _viewModelFactory.Create<IToolboxFontSizePropertyVM>(vm =>
                vm.Set(new GanttToolboxFontSizeSelectorSource(pageObjectKey, _commands, _resultInspector, textTarget)));

            // A scheme set elsewhere (undo, another editor) is shown without being applied again.
            var schemeSubscription = _resultInspector.ObservePageObjectResult<GanttObjectResult>(pageObjectKey)
                .Where(x => x != null)
                .Subscribe(x => ColorSchemeProperty.UpdateFromSource(x.GanttObject.ColorScheme));

            // The composite holds a fixed set of three, and disposing it ends the scheme
            // subscription and both font editors.
            _subscription.Disposable = StableCompositeDisposable.Create(schemeSubscription, FontProperty, FontSizeProperty);

            // Each replaced property is raised by name, so bindings reread only these three.
            OnPropertyChanged(nameof(ColorSchemeProperty));
            OnPropertyChanged(nameof(FontProperty));
            OnPropertyChanged(nameof(FontSizeProperty));
        }

        public void Dispose()
        {
            // Also disposes anything assigned to _subscription afterwards, so a later Set's
            // editors are released immediately.
            _subscription.Dispose();
        }
    }
}
