/*
 * Opens the data table editor for one page object as a floating, pinnable UI operation. Execute
 * unpacks the command, builds a DataTableEditor2VM from the injected services, the context's
 * command dispatcher and a color swatch source created for the window, then wraps it in content
 * keyed by the page object. That content goes into a floating operation, which is handed to the UI
 * handler. No state is kept between calls, and each Execute builds a fresh view model.
 */
using Dratanor.Input;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels;
using System;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    public sealed class ShowDataTableEditorCommandHandler2
        : ICommandHandler<ShowDataTableEditorCommand, ICommandContext>
    {
        private readonly IClipboardDataService _clipboardDataService;
        private readonly IContextColorSwatchSourceFactory _colorFactory;
        private readonly IFontRepository _fontRepository;
        private readonly IHotkeyListener _hotkeyListener;
        private readonly IProjectPipeline _projectPipeline;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IUIHandler _uiHandler;
        private readonly IWindow _window;

        /// <summary>
        /// Every dependency except the hotkey listener throws ArgumentNullException when null; the
        /// listener is stored as given and passed on to the view model.
        /// </summary>
        public ShowDataTableEditorCommandHandler2(
            IClipboardDataService clipboardDataService,
            IFontRepository fontRepository,
            IHotkeyListener hotkeyListener,
            IContextColorSwatchSourceFactory colorFactory,
            IProjectPipeline projectPipeline,
            ISelectionPipeline selectionPipeline,
            IUIHandler uiHandler,
            IWindow window
        )
        {
            _clipboardDataService = clipboardDataService ?? throw new ArgumentNullException(nameof(clipboardDataService));
            _fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
            _hotkeyListener = hotkeyListener;
            _colorFactory = colorFactory ?? throw new ArgumentNullException(nameof(colorFactory));
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
            _window = window ?? throw new ArgumentNullException(nameof(window));
        }

        public void Execute(ShowDataTableEditorCommand command, ICommandContext ctx)
        {
            var pageObjectKey = command.PageObjectKey;
            var selectedCells = command.SelectedCells;
            var floatingEditorPositionContext = command.FloatingEditorPositionContext;
            var useOrderDecorator = command.UseOrderDecorator;

            // The swatch source is created per call from the window, so each editor gets its own.
            var colors = _colorFactory.Create(_window);
            // The id depends only on the page object key, so repeated commands for the same object
            // give the same id; for example key 42 gives "DataEditor-42".
            var localId = $"DataEditor-{pageObjectKey}";
            // The view model is built eagerly here, and both content factories below return this
            // same instance rather than constructing one when invoked.
            var dataTableEditorVM = new DataTableEditor2VM(
                _projectPipeline,
                ctx.Commands,
                _selectionPipeline,
                _clipboardDataService,
                _fontRepository,
                _hotkeyListener,
                pageObjectKey,
                selectedCells,
                colors);

            // With no selected cells the content carries only the factory and id; otherwise it
            // also carries a callback that assigns selectedCells to the view model it receives,
            // but only when that object is a DataTableEditorVM.
            var content = selectedCells.IsEmpty ?
                new UIOperationContentCreator(
                    () => dataTableEditorVM,
                    localId
                ) :
                new UIOperationContentCreator(
                    () => dataTableEditorVM,
                    vm =>
                    {
                        if (vm is DataTableEditorVM editorVM)
                            editorVM.SelectedCells = selectedCells;
                    },
                    localId
                );

            // The operation is global rather than tied to a local context, is placed using the
            // command's position context, and starts in the AvailablePinned state.
            var operation = new UIFloatingOperation(
                FloatingContextKind.Global,
                floatingEditorPositionContext,
                PinnableState.AvailablePinned,
                content
            );

            _uiHandler.Execute(operation);
        }
    }


}
