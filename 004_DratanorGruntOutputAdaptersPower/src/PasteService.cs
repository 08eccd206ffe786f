/*
 * Decides how a paste in the host window is handled and runs the matching command. An Excel range
 * on the clipboard is tried first, but only when the runtime setting allows overriding Excel
 * pastes; otherwise the Grunt resource data on the clipboard is used. Each branch builds a
 * command, passes it through the UI manager's StatefulCommandHandlerContainer.Bake and executes
 * the result at once. The out flag tells the caller whether the host's own paste should be
 * cancelled.
 */
using System;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Data.DataServices;
using Dratanor.Library.Extensions;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Theming;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public sealed class PasteService
    {
        private readonly IClipboardService _clipboard;
        private readonly DocumentInteractionHub _documentInteractionHub;
        private readonly DocumentUtilityHub _documentUtilities;
        private readonly IDocumentWindow _documentWindow;
        private readonly IRuntimeSettings _runtimeSettings;
        private readonly IUIManager _uiManager;

        public PasteService(IUIManager uiManager, IDocumentWindow documentWindow, IRuntimeSettings runtimeSettings)
        {
            // The three arguments are checked before the session is read, so a null UI manager
            // fails with ArgumentNullException here rather than with a null dereference on the
            // lines below.
            _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _runtimeSettings = runtimeSettings ?? throw new ArgumentNullException(nameof(runtimeSettings));

            // The hubs and the clipboard service are read from the session once and kept for the
            // life of this instance.
            _documentUtilities = _uiManager.Session.ManagerHub;
            _documentInteractionHub = _uiManager.Session.Interaction;
            _clipboard = _documentUtilities.ClipboardService;
        }

        /// <summary>
        /// True for Grunt clipboard content, or for Excel content only when the Excel paste
        /// override is on. Paste does not read this property; it checks the clipboard's Excel
        /// address and resource data directly.
        /// </summary>
        public bool CanPaste => (_clipboard.Content == ClipboardContent.Excel && _runtimeSettings.IsExcelPastingOverridden) || _clipboard.Content == ClipboardContent.Grunt;
        public IClipboardService ClipboardService => _clipboard;

        /// <summary>
        /// Chooses the command by the runtime type of the resource data: page object data becomes a
        /// page object paste, and modifier data is added to the selected page object. Any other
        /// type throws NotSupportedException, which propagates out of Paste.
        /// </summary>
        private ICommandHandler GetPasteGruntClipboardDataCommand(IResourceData clipboardData)
        {
            switch (clipboardData)
            {
                case PageObjectResourceData data:
                    return GetPasteNormalCommand(data);
                case ModifierResourceData data:
                    return GetPasteModifiersCommand(data);
            }

            throw new NotSupportedException("Unknown clipboard data type");
        }

        private ICommandHandler GetPasteIntoShapesCommand(ExcelAddress excelAddress)
        {
            PasteIntoShapesCommand pasteIntoShapesCommand = new PasteIntoShapesCommand(excelAddress, _documentWindow, _documentUtilities);
            return _uiManager.StatefulCommandHandlerContainer.Bake(pasteIntoShapesCommand);
        }

        private ICommandHandler GetPasteModifiersCommand(ModifierResourceData modifiersClipboardData)
        {
            AddModifiersToSelectedPageObjectCommand normalCommand
                = new AddModifiersToSelectedPageObjectCommand(modifiersClipboardData);

            return _uiManager.StatefulCommandHandlerContainer.Bake(normalCommand);
        }

        /// <summary>
        /// Takes the page object, its optional data service and its resources from the clipboard
        /// data, and passes Keep and KeepLink for the data service embed state and link options.
        /// </summary>
        private ICommandHandler GetPasteNormalCommand(PageObjectResourceData pageObjectClipboardData)
        {
            IPageObject pageObject = pageObjectClipboardData.PageObject;
            Maybe<IDataService> dataService = pageObjectClipboardData.DataService;
            ImmutableArray<IResourceItem> resources = pageObjectClipboardData.Resources;

            PastePageObjectCommand normalCommand
                = new PastePageObjectCommand(pageObject, dataService, resources, Oak.Core.DataConnections.DataServiceEmbedState.Keep, Oak.Core.DataConnections.DataServiceLinkOptions.KeepLink);

            return _uiManager.StatefulCommandHandlerContainer.Bake(normalCommand);
        }

        /// <summary>
        /// The table is made from the clipboard's range, whose address the caller has read.
        /// </summary>
        private ICommandHandler GetPasteNormalExcelCommand(ExcelAddress excelAddress)
        {
            Oak.Core.Commands.CreateTableFromClipboardCommand normalCommand
                = new Oak.Core.Commands.CreateTableFromClipboardCommand(Oak.Core.DataConnections.DataServiceEmbedState.Keep);

            return _uiManager.StatefulCommandHandlerContainer.Bake(normalCommand);
        }

        private bool OneOrMoreShapesSelected(IDocumentWindow documentWindow)
        {
            ISelection documentWindowSelection = documentWindow.Selection;

            return documentWindowSelection is ISingleShapeSelection ||
                   documentWindowSelection is IMultipleShapesSelection;
        }

        /// <summary>
        /// Only a multiple-shape selection counts, so a single shape or an empty selection gives
        /// false.
        /// </summary>
        private bool TwoOrMoreShapesSelected(IDocumentWindow documentWindow)
        {
            return documentWindow.Selection is IMultipleShapesSelection;
        }

        /// <summary>
        /// The Excel branch is tried first, so with the override on a readable Excel range wins
        /// over any Grunt data also on the clipboard. For example, with the override on, a copied
        /// range and three shapes selected give PasteIntoShapesCommand, while one selected shape
        /// gives a new table.
        /// </summary>
        public void Paste(out bool cancelDefault)
        {
            if (_runtimeSettings.IsExcelPastingOverridden
                && _clipboard.TryGetExcelAddress(out ExcelAddress address))
            {
                // if multiple shapes are selected paste the excel address as data into the selected shapes
                if (TwoOrMoreShapesSelected(_documentWindow))
                {
                    GetPasteIntoShapesCommand(address).Execute();
                }
                // if single shape or no shapes selected paste the excel address as a new data table
                else
                {
                    GetPasteNormalExcelCommand(address).Execute();
                }

                cancelDefault = true;
            }
            else if (_clipboard.GetResourceData() is { HasValue: true } clipboardData)
            {
                ICommandHandler pasteCommand = GetPasteGruntClipboardDataCommand(clipboardData.Value);
                pasteCommand.Execute();

                cancelDefault = true;
            }
            else
            {
                // Nothing this service handles is on the clipboard, so the host's default paste is
                // left to run.
                cancelDefault = false;
            }
        }
    }
}
