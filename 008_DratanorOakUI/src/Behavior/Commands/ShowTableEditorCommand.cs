/*
 * Opens the data table editor for one page object as a floating panel. ShowTableEditorCommand only
 * carries the page object key and the order-decorator flag. ShowTableEditorCommandHandler receives
 * the command, builds a colour swatch source for the UI manager's window, and hands the UI manager
 * a floating operation. That operation's factory creates a DataTableEditorVM from the handler's
 * injected services and the command's values. Apart from those services, the handler keeps no
 * state between calls.
 */
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Input;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    public sealed class ShowTableEditorCommand
    {
        /// <summary>
        /// useOrderDecorator defaults to true, so a caller that passes only a key gets the
        /// decorator. The flag is passed on unchanged to the editor view model.
        /// </summary>
        public ShowTableEditorCommand(PageObjectKey pageObjectKey, Boolean useOrderDecorator = true)
        {
            this.PageObjectKey = pageObjectKey;
            this.UseOrderDecorator = useOrderDecorator;
        }

        public PageObjectKey PageObjectKey { get; }

        public Boolean UseOrderDecorator { get; }
    }

    [TrackMetric("cbed32dc-85c8-4f2f-b3d0-5a03da359d2b")]
    [VisualizeProgress]
    public sealed class ShowTableEditorCommandHandler : ICommandHandler<ShowTableEditorCommand, ICommandContext>
    {
        private readonly IClipboardDataService _clipboardDataService;
        private readonly IContextColorSwatchSourceFactory _colorFactory;
        private readonly IFontRepository _fontRepository;
        private readonly IHotkeyListener _hotkeyListener;
        private readonly IUIManager _uiManager;

        /// <summary>
        /// Each dependency is null-checked here, so a missing service throws ArgumentNullException
        /// when the handler is built rather than later in Execute.
        /// </summary>
        public ShowTableEditorCommandHandler(IClipboardDataService clipboardDataService, IFontRepository fontRepository, IHotkeyListener hotkeyListener, IContextColorSwatchSourceFactory colorFactory, IUIManager uiManager)
        {
            _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            _clipboardDataService = clipboardDataService ?? throw new ArgumentNullException(nameof(clipboardDataService));
            _fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
            _hotkeyListener = hotkeyListener ?? throw new ArgumentNullException(nameof(hotkeyListener));
            _colorFactory = colorFactory ?? throw new ArgumentNullException(nameof(colorFactory));
        }

        public void Execute(ShowTableEditorCommand command, ICommandContext ctx)
        {
            // The swatch source is created once per Execute, from whatever window the UI manager
            // holds at that moment. The factory below captures it, so the editor gets that
            // instance whenever the factory runs.
            var colorSource = _colorFactory.Create(_uiManager.Window);
            // The editor opens unpinned at the mouse position. The view model is built inside a
            // lambda, so the UI manager controls when it is constructed. The editor starts with an
            // empty cell data key list. The final argument, "DataEditor-" followed by the key's
            // string form, names the floating operation separately for each page object.
            _uiManager.Execute(new UIFloatingOperation(FloatingContextKind.DataEditor, FloatingEditorPositionContext.MousePositionInstance, PinnableState.Unpinned, () =>
                                                                                                                                                                    new DataTableEditorVM(
                                                                                                                                                                        _uiManager,
                                                                                                                                                                        _clipboardDataService,
                                                                                                                                                                        _fontRepository,
                                                                                                                                                                        _hotkeyListener,
                                                                                                                                                                        command.PageObjectKey,
                                                                                                                                                                        cellDataKeys: ImmutableArray<CellDataKey>.Empty,
                                                                                                                                                                        colorSource,
                                                                                                                                                                        command.UseOrderDecorator), $"DataEditor-{command.PageObjectKey}"));
        }
    }
}
