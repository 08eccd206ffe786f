/*
 * Builds, for one UI handler, a table that maps each UI operation type to the handler object that
 * carries it out. Window-independent services come through the constructor. The UIHandler, the
 * command container and the overlay interface are passed to Create, so each call returns a table
 * bound to one window. A FallbackUIOperationHandler is given to the mapper at construction. Some
 * handler instances are registered under two operation types, so both types reach the same object.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers;
using Dratanor.Grunt.OutputAdapters.PowerPoint.V2;
using Dratanor.Input;
using Dratanor.Library.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Behavior.Operations;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Operations;
using Dratanor.Oak.UI.Services;
using Dratanor.UI.WindowOverlay;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	public sealed class UIOperationHandlerConfigurationFactory : Dratanor.Grunt.OutputAdapters.PowerPoint.UI.IUIOperationHandlerConfigurationFactory
	{
		private readonly Dratanor.PowerPoint.Augmentation.IDocumentWindow _documentWindow;

		private readonly IEnvironment _environment;

		private readonly IHotkeyListener _hotkeyListener;

		private readonly Dratanor.Oak.Core.Positioning.IUiOperationIdTransformer _idTransformer;

		private readonly Dratanor.Oak.Core.IKeyHandler _keyHandler;

		private readonly IApplicationStateManager _stateManager;

		private readonly IWindowsNativeService _windowsNativeService;

		public UIOperationHandlerConfigurationFactory(Dratanor.PowerPoint.Augmentation.IDocumentWindow documentWindow, Dratanor.Oak.Core.IKeyHandler keyHandler, Dratanor.Oak.Core.Positioning.IUiOperationIdTransformer idTransformer, IHotkeyListener hotkeyListener, IEnvironment environment, IApplicationStateManager stateManager, IWindowsNativeService windowsNativeService)
		{
			this._documentWindow = documentWindow ?? throw new ArgumentNullException("documentWindow");
			this._keyHandler = keyHandler ?? throw new ArgumentNullException("keyHandler");
			this._idTransformer = idTransformer ?? throw new ArgumentNullException("idTransformer");
			this._hotkeyListener = hotkeyListener ?? throw new ArgumentNullException("hotkeyListener");
			this._environment = environment ?? throw new ArgumentNullException("environment");
			this._stateManager = stateManager ?? throw new ArgumentNullException("stateManager");
			this._windowsNativeService = windowsNativeService ?? throw new ArgumentNullException("windowsNativeService");
		}

		public TypeMapper<IUIOperationHandler> Create(UIHandler uiHandler, Dratanor.Oak.Core.Behavior.IStatefulCommandHandlerContainer commands, IOverlayUserInterface userInterface)
		{
			// The mapper is created with its fallback handler before any operation type is added.
			TypeMapper<IUIOperationHandler> typeMapper = new TypeMapper<IUIOperationHandler>(new FallbackUIOperationHandler());
			typeMapper.Add<UIFloatingAutoCloseOperation>(new UIFloatingAutoCloseOperationHandler());
			// A single floating handler serves both floating operations and the closing of
			// unpinned floating windows. It combines the overlay, its visual state influencer, the
			// document window, key handling and the id transformer.
			UIFloatingOperationHandler uIFloatingOperationHandler = new UIFloatingOperationHandler(userInterface.Overlay, this._documentWindow, this._keyHandler, userInterface.VisualStateInfluencer, this._idTransformer);
			typeMapper.Add<UIFloatingOperation>(uIFloatingOperationHandler);
			typeMapper.Add<CloseUnpinnedFloatingWindowsUiOperation>(uIFloatingOperationHandler);
			// Notification handling needs the window's commands as well as the overlay interface.
			typeMapper.Add<UINotificationOperation>(new UINotificationOperationHandler(userInterface, commands));
			// The native paste handler takes the interface handler itself, and the others the
			// window's overlay, so they act on the same window this table belongs to.
			typeMapper.Add<UICollisionBoxOverlayOperation>(new UICollisionBoxOverlayOperationHandler(userInterface));
			typeMapper.Add<UIWindowOperation>(new UIWindowOperationHandler(userInterface));
			typeMapper.Add<SelectKeyshapeUIOperation>(new SelectKeyshapeUIOperationHandler(userInterface));
			typeMapper.Add<PositionObjectUiOperation>(new PositionObjectUiOperationHandler(userInterface));
			typeMapper.Add<PickInsertionPositionUIOperation>(new PickInsertionPositionUIOperationHandler(userInterface));
			typeMapper.Add<PasteNativeUIOperation>(new PasteNativeUIOperationHandler(uiHandler));
			typeMapper.Add<PopupWindowUiOperation>(new PopupWindowUiOperationHandler(userInterface));
			typeMapper.Add<TrialPromptUIOperation>(new TrialPromptUIOperationHandler(userInterface));
			// Application state handling combines the overlay, the environment, the state manager
			// and the window's commands.
			typeMapper.Add<ApplicationStateUiOperation>(new ApplicationStateUiOperationHandler(userInterface.Overlay, this._environment, this._stateManager, commands));
			// The toolbox handler uses only constructor services, not the overlay. One instance
			// serves both the toolbox operation and closing unpinned toolboxes.
			UIFloatingToolboxOperationHandler uIFloatingToolboxOperationHandler = new UIFloatingToolboxOperationHandler(this._windowsNativeService, this._idTransformer, this._hotkeyListener);
			typeMapper.Add<UIFloatingToolboxOperation>(uIFloatingToolboxOperationHandler);
			typeMapper.Add<CloseUnpinnedFloatingToolboxUiOperation>(uIFloatingToolboxOperationHandler);
			// Each call returns a new mapper, and the factory keeps no reference to it.
			return typeMapper;
		}
	}
}
