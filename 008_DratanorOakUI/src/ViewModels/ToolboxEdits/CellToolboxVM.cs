/*
 * Keeps the toolbox's table-cell styling controls in step with the current page selection and
 * turns edits made in those controls into document commands. Each selection result from the
 * pipeline becomes an active Selection only when the exclusive page object has a table result with
 * a cell selection table. SetActiveSelection stores the new selection and then either fills the
 * property sources from the result inspector's package for that table or invalidates every
 * property. Edits come back through the ...ChangedFromTarget callbacks, which build a styling
 * command for the stored key and target, wrap it with Bake, and execute it. Font size follows its
 * own selector source, which reads the pipeline directly.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using Dratanor.Foundation;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Commands;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification.Styling;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Selection;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Oak.UI.Services;
    using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
    using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;
    using System;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Windows;
    using HorizontalAlignment = Dratanor.Elements.Primitives.HorizontalAlignment;

    /// <summary>
    /// A <see cref="ViewModelBase"/> for the toolbox UI that actively requests
    /// and affects the style of table cells.
    /// </summary>
    public sealed class CellToolboxVM : ViewModelBase, IDisposable, IInjectableViewModel, IViewable
    {
        #region Fields
        private readonly ToolboxBoldSelectorSource _boldSource;
        private readonly ToolboxFillColorSelectorSource _fillSource;
        private readonly ToolboxFontColorSelectorSource _fontColorSource;
        private readonly ToolboxItalicSelectorSource _italicSource;
        private readonly ToolboxParagraphSpacingSelectorSource _paragraphSpacingSource;
        private readonly IStatefulCommandHandlerContainer _statefulCommandHandlerContainer;
        private readonly IResultInspector _resultInspector;
        private readonly IDisposable _subscription;

        /// <summary>
        /// Holds the table key and targets that every edit callback reads when it fires. It is
        /// Empty when the pipeline result has no exclusive page object or no cell selection table,
        /// and each callback then returns without doing anything. Only SetActiveSelection writes
        /// this field.
        /// </summary>
        private Maybe<Selection> _activeSelection;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="CellToolboxVM"/>.
        /// </summary>
        /// <param name="selectionPipeline">
        /// A source of <see cref="PageSelectionResult"/> instances, used for tracking
        /// table cell selections.
        /// </param>
        /// <param name="resultInspector">
        /// Used to inspect the styling result of the selected table.
        /// </param>
        /// <param name="statefulCommandHandlerContainer">
        /// Used to associate modifications with the active <see cref="IStatefulBehavior"/>.
        /// </param>
        /// <param name="colorSwatchSourceFactory">
        /// Used by the <see cref="ToolboxForegroundPropertyVM"/> to produce a color swatch view model.
        /// </param>
        /// <param name="viewModelFactory">
        /// Used by the <see cref="FontSizeProperty"/> to produce a font size selector view model.
        /// </param>
        public CellToolboxVM(
                ISelectionPipeline selectionPipeline,
                IResultInspector resultInspector,
                IStatefulCommandHandlerContainer statefulCommandHandlerContainer,
                IColorSwatchSourceFactory colorSwatchSourceFactory,
                IViewModelFactory viewModelFactory)
        {
            _resultInspector = resultInspector;
            _statefulCommandHandlerContainer = statefulCommandHandlerContainer;

            // The foreground and fill property view models share one swatch source.
            var colorSwatchSource = colorSwatchSourceFactory.Create();

            // The sources take these private callbacks so that a value the user picks in the
            // toolbox comes back here to be turned into a command. They must exist before the
            // property view models that wrap them are created below.
            _boldSource = new ToolboxBoldSelectorSource(BoldChangedFromTarget);
            _italicSource = new ToolboxItalicSelectorSource(ItalicChangedFromTarget);
            _fillSource = new ToolboxFillColorSelectorSource(FillChangedFromTarget);

            FontSizeProperty = viewModelFactory.Create<IToolboxFontSizePropertyVM>(vm =>
            {
                // Font size gets its own source built on the selection pipeline, not on
                // _activeSelection. ResolveProperties therefore never updates font size; it only
                // invalidates it.
                var fontSizeSource = new CellToolboxSelectorSource(selectionPipeline);

                vm.Set(new CellToolboxFontSizeSelectorSource(
                    fontSizeSource,
                    _statefulCommandHandlerContainer));
            });

            _fontColorSource = new ToolboxFontColorSelectorSource(ForegroundChangedFromTarget);

            ForegroundProperty = ToolboxForegroundPropertyVM.Create(
                colorSwatchSource,
                _fontColorSource);

            FillColorProperty = ToolboxFillPropertyVM.Create(
                colorSwatchSource,
                _fillSource);

            BoldProperty = ToolboxBoldPropertyVM.Create(_boldSource);

            ItalicProperty = ToolboxItalicPropertyVM.Create(_italicSource);

            TextAlignmentProperty = ToolboxTextAlignmentPropertyVM.Create(TextAlignmentChangedFromTarget);

            _paragraphSpacingSource =
                new ToolboxParagraphSpacingSelectorSource(ParagraphSpacingChangedFromTarget);

            ParagraphSpacingProperty =
                ToolboxParagraphSpacingPropertyVM.Create(_paragraphSpacingSource);

            // StartWith replays the pipeline's LastResult, so the toolbox resolves against the
            // current selection on subscribe instead of waiting for the next change. This
            // subscription comes after every property is assigned because that first result
            // immediately runs ResolveProperties, which reaches TextAlignmentProperty.
            var subscription1 =
                selectionPipeline
                    .StartWith(selectionPipeline.LastResult)
                    .Subscribe(OnSelectionResultChangedFromSource);

            // Dispose releases the selection subscription and the listed property view models
            // together through this single composite.
            _subscription = StableCompositeDisposable.Create(
                subscription1,
                BoldProperty,
                FontSizeProperty,
                ForegroundProperty,
                ItalicProperty,
                FillColorProperty);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a view model for the bold text property.
        /// </summary>
        public ToolboxBoldPropertyVM BoldProperty
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a view model for the fill color property.
        /// </summary>
        public ToolboxFillPropertyVM FillColorProperty
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a view model for the font size property.
        /// </summary>
        public IToolboxFontSizePropertyVM FontSizeProperty
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a view model for the text color property.
        /// </summary>
        public ToolboxForegroundPropertyVM ForegroundProperty
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a view model for the italic element style property.
        /// </summary>
        public ToolboxItalicPropertyVM ItalicProperty
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a view model for the paragraph spacing property.
        /// </summary>
        public ToolboxParagraphSpacingPropertyVM ParagraphSpacingProperty
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a view model for the horizontal text alignment property.
        /// </summary>
        public ToolboxTextAlignmentPropertyVM TextAlignmentProperty
        {
            get;
            private set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Applies a font weight chosen in the bold control to the text target of the active
        /// selection. Bake hands the command to the stateful command handler container before it is
        /// executed.
        /// </summary>
        private void BoldChangedFromTarget(FontWeight fontWeight)
        {
            if (_activeSelection.HasValue == false)
            {
                return;
            }

            var tableObjectKey = _activeSelection.Value.TableObjectKey;
            var target = _activeSelection.Value.TextTarget;
            var command = _statefulCommandHandlerContainer.Bake(new SetBoldCommand(tableObjectKey, target, fontWeight));
            command.Execute();
        }

        /// <summary>
        /// Fill is the only edit applied to CellTarget, the cell backgrounds; every other handler
        /// applies to the text inside the cells.
        /// </summary>
        private void FillChangedFromTarget(IColorPointer color)
        {
            if (_activeSelection.HasValue == false)
            {
                return;
            }

            var tableObjectKey = _activeSelection.Value.TableObjectKey;
            var target = _activeSelection.Value.CellTarget;
            var command = _statefulCommandHandlerContainer.Bake(new SetStaticBackgroundColorCommand(tableObjectKey, target, color));
            command.Execute();
        }

        /// <summary>
        /// Same pattern as bold: without an active selection the edit is dropped. Otherwise a
        /// static font color command on the text target is baked and executed.
        /// </summary>
        private void ForegroundChangedFromTarget(IColorPointer value)
        {
            if (_activeSelection.HasValue == false)
            {
                return;
            }

            var tableObjectKey = _activeSelection.Value.TableObjectKey;
            var target = _activeSelection.Value.TextTarget;
            var baseCommand = new SetStaticFontColorCommand(tableObjectKey, target, value);
            var command = _statefulCommandHandlerContainer.Bake(baseCommand);
            command.Execute();
        }

        /// <summary>
        /// Applies the chosen font style to the selected cells' text through a baked
        /// SetItalicCommand.
        /// </summary>
        private void ItalicChangedFromTarget(FontStyle fontStyle)
        {
            if (_activeSelection.HasValue == false)
            {
                return;
            }

            var tableObjectKey = _activeSelection.Value.TableObjectKey;
            var target = _activeSelection.Value.TextTarget;
            var command = _statefulCommandHandlerContainer.Bake(new SetItalicCommand(tableObjectKey, target, fontStyle));
            command.Execute();
        }

        /// <summary>
        /// Used when nothing is resolvable, so every property, font size included, shows as invalid
        /// instead of keeping values from the previous selection.
        /// </summary>
        private void MarkAsInvalid()
        {
            FontSizeProperty?.Context.MarkAsInvalid();
            ForegroundProperty?.Context.MarkAsInvalid();
            FillColorProperty?.Context.MarkAsInvalid();
            BoldProperty?.Context.MarkAsInvalid();
            ItalicProperty?.Context.MarkAsInvalid();
            TextAlignmentProperty?.Context.MarkAsInvalid();
            ParagraphSpacingProperty?.Context.MarkAsInvalid();
        }

        /// <summary>
        /// Turns a pipeline result into the active selection. Example: one table is selected with a
        /// range of cells, so MaybeExclusive yields its key, the table result has a SelectionTable,
        /// and a Selection with cell and text targets is stored. With no exclusive object, or only
        /// text in a cell, the selection becomes Empty.
        /// </summary>
        private void OnSelectionResultChangedFromSource(PageSelectionResult lastResult)
        {
            var pageObjectSelection = lastResult.PageObjectSelections.MaybeExclusive();

            if (pageObjectSelection.HasValue == false)
            {
                SetActiveSelection(Maybe<Selection>.Empty);
                return;
            }

            var tableObjectKey = pageObjectSelection.Value.PageObjectKey;
            // The lookup can return null when the exclusive object has no table selection result.
            // The ?. below sends that case into the same empty-selection branch as text-only
            // selection.
            var tableSelectionResult = lastResult.FindPageObjectResult<TableObjectSelectionResult>(tableObjectKey);
            var cellSelectionTable = tableSelectionResult?.SelectionTable;

            // if just text is selected but not cells, we don't apply
            // anything.
            if (cellSelectionTable == null)
            {
                SetActiveSelection(Maybe<Selection>.Empty);
                return;
            }

            // Both targets come from the same selection table, so fill and text styles address the
            // same set of cells.
            var cellTarget = StaticCustomizationTarget.CreateCellTarget(cellSelectionTable);
            var textTarget = StaticCustomizationTarget.CreateTextTarget(cellSelectionTable);

            var selection = new Selection(
                tableObjectKey,
                cellTarget,
                textTarget,
                lastResult.ProjectResult);

            SetActiveSelection(selection);
        }

        /// <summary>
        /// Writes a paragraph spacing value for the selected cells' text; the value is passed
        /// through unchanged to SetParagraphSpacingCommand.
        /// </summary>
        private void ParagraphSpacingChangedFromTarget(double value)
        {
            if (_activeSelection.HasValue == false)
            {
                return;
            }

            var tableObjectKey = _activeSelection.Value.TableObjectKey;
            var target = _activeSelection.Value.TextTarget;
            var command = _statefulCommandHandlerContainer.Bake(new SetParagraphSpacingCommand(tableObjectKey, target, value));
            command.Execute();
        }

        /// <summary>
        /// Is reached only through SetActiveSelection, so the displayed values are refreshed on
        /// every selection change.
        /// </summary>
        private void ResolveProperties()
        {
            if (_activeSelection.HasValue)
            {
                ResolveProperties(_activeSelection.Value);
            }
            else
            {
                MarkAsInvalid();
            }
        }

        /// <summary>
        /// Reads the current styling of the selected cells. All sources get one package from the
        /// result inspector for the table: fill reads it with the cell selector, and the rest read
        /// it with the text selector.
        /// </summary>
        private void ResolveProperties(Selection selection)
        {
            var textTargetSelector = selection.TextTarget.GetSelector();
            var cellTargetSelector = selection.CellTarget.GetSelector();

            var pageObjectKey = selection.TableObjectKey;
            var result = _resultInspector.FindPackage(pageObjectKey);

            _fontColorSource.UpdateFromSource(result, textTargetSelector);
            _boldSource.UpdateFromSource(result, textTargetSelector);
            _italicSource.UpdateFromSource(result, textTargetSelector);
            _fillSource.UpdateFromSource(result, cellTargetSelector);
            _paragraphSpacingSource.UpdateFromSource(result, textTargetSelector);
            TextAlignmentProperty.UpdateFromSource(result, textTargetSelector);
        }

        /// <summary>
        /// Assigning before resolving matters, because ResolveProperties decides from
        /// _activeSelection whether to update or invalidate.
        /// </summary>
        private void SetActiveSelection(Maybe<Selection> selection)
        {
            _activeSelection = selection;
            ResolveProperties();
        }

        /// <summary>
        /// Sets horizontal text alignment on the text target. TextAlignmentProperty wraps this
        /// callback directly rather than a separate source field.
        /// </summary>
        private void TextAlignmentChangedFromTarget(HorizontalAlignment alignment)
        {
            if (_activeSelection.HasValue == false)
            {
                return;
            }

            var tableObjectKey = _activeSelection.Value.TableObjectKey;
            var target = _activeSelection.Value.TextTarget;
            var command = _statefulCommandHandlerContainer.Bake(new SetHorizontalAlignmentCommand(tableObjectKey, target, alignment));
            command.Execute();
        }

        /// <inheritdoc/>
        public void Dispose() => _subscription.Dispose();
        #endregion

        #region Classes
        /// <summary>
        /// An immutable snapshot of one cell selection. The constructor rejects null targets or a
        /// null project result, so a stored Selection always has both targets available to the edit
        /// callbacks.
        /// </summary>
        private sealed class Selection
        {
            public Selection(
                PageObjectKey pageObjectKey,
                IStaticCustomizationTarget cellTarget,
                IStaticCustomizationTarget textTarget,
                ProjectResult projectResult)
            {
                TableObjectKey = pageObjectKey;
                CellTarget = cellTarget ?? throw new ArgumentNullException(nameof(cellTarget));
                TextTarget = textTarget ?? throw new ArgumentNullException(nameof(textTarget));
                ProjectResult = projectResult ?? throw new ArgumentNullException(nameof(projectResult));
            }

            public IStaticCustomizationTarget CellTarget
            {
                get;
            }

            public ProjectResult ProjectResult
            {
                get;
            }

            public PageObjectKey TableObjectKey
            {
                get;
            }

            public IStaticCustomizationTarget TextTarget
            {
                get;
            }
        }
        #endregion
    }
}
