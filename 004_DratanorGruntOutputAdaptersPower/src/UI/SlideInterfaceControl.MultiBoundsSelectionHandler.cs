/*
 * Turns mouse input on one slide object inside a multi-bounds control into selection, drag and
 * reference-object changes. Mouse down records position, modifiers and button in _mouseDownData
 * and may select the object. Mouse move starts a drag move once the pointer has travelled far
 * enough with the left button held. Mouse up handles plain clicks that neither dragged nor newly
 * selected anything. Page objects change selection by pushing PageSelection values into the
 * selection pipeline, while native shapes go through the document window. The three fields
 * _mouseDownData, _hasSelectedObject and _hasStartedDrag carry state between these calls.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using Foundation;
	using Input;
	using Library;
	using Library.Geometry;
	using Oak.Core;
	using Oak.Core.DocumentModel;
	using Oak.Core.Processes;
	using Oak.Core.Processes.Selection;
	using Oak.Core.SelectionSystem;
	using Oak.UI.Behaviors;
	using Oak.UI.Controls;
	using Point = System.Windows.Point;

	internal sealed class MultiBoundsSelectionHandler
	{
		/// <summary>
		/// Measured in the units of GetMousePosition, relative to _parent: a press at (10,10) and a
		/// move to (13,14) give length 5, which reaches the threshold.
		/// </summary>
		private const double c_dragThresholdDistance = 5;
		private readonly Dratanor.PowerPoint.Augmentation.IDocumentWindow _documentWindow;
		private readonly PageSelectionResult _lastSelectionResult;
		private readonly MouseCaptureService<SlideInterfaceControl> _mouseCaptureService;
		private readonly MultiBoundsControl _multiBoundsControl;
		private readonly SlideInterfaceControl _parent;
		private readonly IResultInspector _resultInspector;
		private readonly ISelectionPipeline _selectionPipeline;
		private readonly Win32SendKeyService _sendKeyService;
		private readonly Interaction.ISlideInterfaceModel _slideInterfaceModel;
		private readonly Interaction.ISlideObject _source;
		/// <summary>
		/// The compare-exchange in StartSelectionDrag lets only the first caller start the drag.
		/// </summary>
		private readonly InterlockedBoolean _hasStartedDrag = new InterlockedBoolean(false);
		/// <summary>
		/// Set when this gesture added the object to the selection. It makes OnMouseUp skip click
		/// handling and makes StartSelectionDrag defer the drag start.
		/// </summary>
		private bool _hasSelectedObject;
		/// <summary>
		/// Holds the default, empty value until the first mouse down, so drag detection cannot
		/// trigger before a press.
		/// </summary>
		private MouseData _mouseDownData;

		public MultiBoundsSelectionHandler(SlideInterfaceControl parent,
			Interaction.ISlideObject source,
			Interaction.ISlideInterfaceModel slideInterfaceModel,
			IResultInspector resultInspector,
			ISelectionPipeline selectionPipeline,
			PageSelectionResult lastSelectionResult,
			Dratanor.PowerPoint.Augmentation.IDocumentWindow documentWindow,
			MultiBoundsControl multiBoundsControl,
			Win32SendKeyService sendKeyService)
		{
			if (parent is null)
			{
				throw new ArgumentNullException(nameof(parent));
			}
			if (source is null)
			{
				throw new ArgumentNullException(nameof(source));
			}
			if (resultInspector is null)
			{
				throw new ArgumentNullException(nameof(resultInspector));
			}

			_parent = parent;
			_source = source;
			_resultInspector = resultInspector;
			_slideInterfaceModel = slideInterfaceModel;
			_selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
			_lastSelectionResult = lastSelectionResult ?? throw new ArgumentNullException(nameof(lastSelectionResult));
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
			_multiBoundsControl = multiBoundsControl ?? throw new ArgumentNullException(nameof(multiBoundsControl));
			_sendKeyService = sendKeyService ?? throw new ArgumentNullException(nameof(sendKeyService));

			// SubTree capture sends mouse events to the parent and its children while the left
			// button is held, until OnMouseUp releases it.
			_mouseCaptureService = new MouseCaptureService<SlideInterfaceControl>(parent, CaptureMode.SubTree, true);
		}

		private void Deselect()
		{
			// Page objects are removed by key from the last page selection, and native shapes
			// through the document window; any other source kind is ignored.
			switch (_source)
			{
				case Interaction.PageObjectSlideObject ps:
					var selection = _lastSelectionResult.Selection;
					var key = ps.PageObjectBinder.PageObjectKey;
					_selectionPipeline.Push(selection.Deselect(key));
					break;
				case Interaction.NativeShapeSlideObject ns:
					_documentWindow.Deselect(ns.Shape);
					break;
			}
		}

		private Point GetMousePosition(MouseEventArgs e)
		{
			return e.GetPosition(_parent);
		}

		private bool IsDragThresholdReached(MouseData mouseDownData, MouseEventArgs e)
		{
			if (mouseDownData.IsEmpty)
			{
				return false;
			}
			var difference = GetMousePosition(e) - mouseDownData.Position;
			return difference.Length >= c_dragThresholdDistance;
		}

		private void OnDoubleClick(MouseData mouseData)
		{
		}

		private void OnDragStarted(MouseEventArgs e)
		{
			_multiBoundsControl.StartDragMove(e);
		}

		/// <summary>
		/// Key.Apps is the context-menu key. Only native shapes get it, so that the host opens its
		/// own menu for them.
		/// </summary>
		private void OnRightClick(MouseData mouseDownData)
		{
			if (_source is Interaction.NativeShapeSlideObject)
			{
				_sendKeyService.SendKeyPress(Key.Apps);
			}
		}

		private void Select(MouseData mouseData)
		{
			// Only page objects not already selected are handled. If no result is found, the
			// method returns without setting _hasSelectedObject. Native shapes are never selected
			// here.
			if (_source is Interaction.PageObjectSlideObject ps)
			{
				if (!_lastSelectionResult.IsPageObjectSelected(ps.Key))
				{
					var result = _resultInspector.FindPageObjectResult(ps.Key);
					if (result is null)
					{
						return;
					}
					var selection = PageObjectSelectionFactory.Create(result.PageObject);
					var pageSelection = _lastSelectionResult.Selection;
					var modifierKey = mouseData.ModifierKey;
					// With Ctrl or Shift, the object is added to the existing selection. Otherwise
					// the selection is replaced with this object alone and any native selection in
					// the window is cleared.
					if (modifierKey.IsCtrl || modifierKey.IsShift)
					{
						_selectionPipeline.Push(pageSelection.Select(selection));
					}
					else
					{
						pageSelection = PageSelection.Create(selection);
						_selectionPipeline.Push(pageSelection);
						_documentWindow.Unselect();
					}
					_hasSelectedObject = true;
				}
			}
		}

		private void SetReferenceObject()
		{
			_slideInterfaceModel.SetReferenceObject(_source);
		}

		private void StartSelectionDrag(MouseData mouseData, MouseEventArgs e)
		{
			if (_hasStartedDrag.CompareExchangeTo(true))
			{
				// Already set to true
				return;
			}

			try
			{
				// After a fresh selection, the drag start is queued at ApplicationIdle priority,
				// so it runs after pending higher-priority dispatcher work rather than inside this
				// mouse move. The closure keeps e for that later call.
				if (_hasSelectedObject)
				{
					void Action()
					{
						OnDragStarted(e);
					}

					System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(Action), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
				}
				else
				{
					OnDragStarted(e);
				}
			}
			catch
			{}
		}

		internal void OnMouseDown(Input.ModifierKey key, MouseButtonEventArgs e)
		{
			e.Handled = true;
			if (e.ChangedButton == MouseButton.Left)
			{
				_mouseCaptureService.EstablishCapture();
			}
			var position = GetMousePosition(e);
			// The data is stored before Select so the modifier keys of this press decide whether
			// to add or replace. The right button also selects.
			_mouseDownData = new MouseData(position, key, e.ChangedButton);
			Select(_mouseDownData);
			if (e.ChangedButton == MouseButton.Right)
			{
				OnRightClick(_mouseDownData);
			}
			if (e.ClickCount == 2 && e.ChangedButton == MouseButton.Left)
			{
				OnDoubleClick(_mouseDownData);
			}
		}

		internal void OnMouseMove(MouseEventArgs e)
		{
			e.Handled = true;

			// The cheap flag check comes first; IsDragThresholdReached also returns false while
			// _mouseDownData is still empty.
			if (!_hasStartedDrag && (e.LeftButton == MouseButtonState.Pressed) && IsDragThresholdReached(_mouseDownData, e))
			{
				StartSelectionDrag(_mouseDownData, e);
			}
		}

		internal void OnMouseUp(MouseButtonEventArgs e)
		{
			e.Handled = true;
			// This branch covers a left click without a drag on an object this press did not newly
			// select. Ctrl or Shift deselects it, and a plain click makes it the reference object.
			if (!(_hasStartedDrag || _hasSelectedObject))
			{
				if (_mouseDownData.MouseButton == MouseButton.Left)
				{
					if (_mouseDownData.ModifierKey.IsShift || _mouseDownData.ModifierKey.IsCtrl)
					{
						Deselect();
					}
					else
					{
						SetReferenceObject();
					}
				}
			}
			// Capture is released on every mouse up, whichever branch ran.
			_mouseCaptureService.ReleaseCapture();
		}

		/// <summary>
		/// A default instance has _isInitialized false, so Empty and any unconstructed value report
		/// IsEmpty.
		/// </summary>
		private struct MouseData
		{
			public MouseData(Point position, Input.ModifierKey modifierKey, MouseButton button)
			{
				Position = position;
				ModifierKey = modifierKey;
				MouseButton = button;
				_isInitialized = true;
			}

			internal static MouseData Empty;
			private readonly bool _isInitialized;
			public bool IsEmpty => !_isInitialized;
			public Input.ModifierKey ModifierKey { get; }
			public MouseButton MouseButton { get; }
			public Point Position { get; }
		}
	}
}
