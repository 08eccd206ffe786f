/*
 * Lets the user choose where an object goes on the active slide. The user can click one of the
 * slot markers computed for that slide, or drag a rectangle on the control. Start fills
 * _pageSlotsSource, which the proxy maps into the SlideObjectDropPoint items of PageSlots, then
 * stores the callback and default size and takes keyboard focus. Start must run before a pick is
 * reported, because End throws when no callback is stored. A marker's SelectPositionEvent and a
 * finished left-button drag both lead to End, which resets the state and then invokes the
 * callback. Escape or loss of keyboard focus drops the callback without invoking it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Positioning;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Input;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Scaling;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.Collections;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	/// <summary>
	/// Shows possible positions for an object on a page, the user selects one of them and this is then used for
	/// inserting the object.
	/// </summary>
	public partial class PickInsertionPositionControl
	{
		/// <summary>
		/// Rectangle spanned by a mouse drag, in control coordinates. The parameterless default has
		/// IsDragging false, and the control uses that value to mean no drag is under way.
		/// </summary>
		public struct DragInfo
		{

			#region Public constructors

			public DragInfo(Point startPoint)
			{
				IsDragging = true;
				StartPoint = startPoint;
				EndPoint = startPoint;
				Uniform = false;
			}

			public DragInfo(Point startPoint, Point endPoint, bool uniform)
			{
				IsDragging = true;
				StartPoint = startPoint;
				EndPoint = endPoint;
				Uniform = uniform;
			}

			#endregion


			#region Public properties

			public Point EndPoint { get; }

			/// <summary>
			/// Vertical extent of the drag. When Uniform is set, it is clamped to the horizontal
			/// extent so the rectangle stays square. For example, start (10,10) and end (50,30)
			/// with Uniform give 20 for both Height and Width.
			/// </summary>
			public double Height
			{
				get
				{
					double dimension = Math.Abs(StartPoint.Y - EndPoint.Y);

					if (Uniform)
					{
						dimension = Math.Min(dimension, Math.Abs(StartPoint.X - EndPoint.X));
					}

					return Math.Round(dimension);
				}
			}

			public bool IsDragging { get; }

			/// <summary>
			/// gets the x coordinate of the point from which and to which the user points with the
			/// mouse pointer devices.
			/// </summary>
			public double Left
			{
				// Start X is rounded, and when the end lies to the left of it, Width is subtracted
				// so Left is the left edge. For example, start X 100 and end X 40 give Width 60
				// and Left 40. With Uniform and end (40,90) from (100,100), Width is 10 and Left
				// is 90.
				get
				{
					double retval = Math.Round(StartPoint.X);
					if (EndPoint.X < retval)
					{
						retval -= Width;
					}

					return retval;
				}
			}

			public Point StartPoint { get; }

			/// <summary>
			/// gets the y coordinate of the point from which and to which the user points with the
			/// mouse pointer devices.
			/// </summary>
			public double Top
			{
				// Same rule as Left on the Y axis: when the end lies above the rounded start Y,
				// Height is subtracted.
				get
				{
					double retval = Math.Round(StartPoint.Y);
					if (EndPoint.Y < retval)
					{
						retval -= Height;
					}

					return retval;
				}
			}

			public bool Uniform { get; }

			public double Width
			{
				get
				{
					double dimension = Math.Abs(StartPoint.X - EndPoint.X);

					if (Uniform)
					{
						dimension = Math.Min(dimension, Math.Abs(StartPoint.Y - EndPoint.Y));
					}

					return Math.Round(dimension);
				}
			}

			#endregion
		}

		/// <summary>
		/// Hover preview of the default-size rectangle. Null hides it; OnMouseMove sets it only
		/// while no drag is under way.
		/// </summary>
		public static readonly DependencyProperty DefaultPreviewProperty = DependencyProperty.Register("DefaultPreview",
			typeof(Rect?),
			typeof(PickInsertionPositionControl),
			new PropertyMetadata(null));

		/// <summary>
		/// The default DragInfo has IsDragging false, so mouse moves show the hover preview until a
		/// left button press.
		/// </summary>
		public static readonly DependencyProperty DraggerProperty = DependencyProperty.Register("Dragger",
			typeof(DragInfo),
			typeof(PickInsertionPositionControl),
			new PropertyMetadata(new DragInfo()));

		/// <summary>
		/// Set true by Start, and set false by End, Escape or loss of keyboard focus.
		/// </summary>
		public static readonly DependencyProperty IsSelectionInProgressProperty = DependencyProperty.Register(
			"IsSelectionInProgress",
			typeof(bool), typeof(PickInsertionPositionControl),
			new PropertyMetadata(false));

		private readonly IDocumentWindow _documentWindow;
		private readonly IResultInspector _resultInspector;
		private readonly IScaleService _scaleService;
		private readonly ISlideInterfaceModel _slideInterfaceModel;

		/// <summary>
		/// Non-null only between Start and End, Escape or focus loss. End refuses to run without
		/// it.
		/// </summary>
		private Action<Maybe<IPlaceholder>, IPositionDefinition> _callback;
		/// <summary>
		/// Size used for the hover preview, and for a release whose drag is under 20 in both
		/// directions.
		/// </summary>
		private Size _defaultSize;
		/// <summary>
		/// Replaced with fresh slots on each Start; PageSlots shows them through the proxy.
		/// </summary>
		private ImmutableObservableCollection<Slot> _pageSlotsSource;

		#region Public constructors

		public PickInsertionPositionControl(ISlideInterfaceModel slideInterfaceModel,
			IResultInspector resultInspector,
			IDocumentWindow documentWindow,
			IScaleService scaleService)
		{
			_slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
			_resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
			_scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));

			// The slide size is read once here and is not refreshed afterwards.
			SlideWidth = documentWindow.Presentation.PageSetup.SlideWidth;
			SlideHeight = documentWindow.Presentation.PageSetup.SlideHeight;

			_pageSlotsSource = new ImmutableObservableCollection<Slot>();

			// Each Slot is wrapped in a SlideObjectDropPoint that shares this control's scale
			// service.
			ProxyCollection<Slot, SlideObjectDropPoint> proxy = new ProxyCollection<Slot, SlideObjectDropPoint>(
				_pageSlotsSource,
				x =>
				{
					SlideObjectDropPoint retval = new SlideObjectDropPoint(x, _scaleService);
					return retval;
				});

			PageSlots = new WpfObservableCollection<SlideObjectDropPoint>(proxy);

			// Drop points raise SelectPositionEvent, and registering the handler on the control
			// receives the event as it routes up from them.
			AddHandler(SlideObjectDropPoint.SelectPositionEvent, new SelectPositionEventHandler(OnPositionSelected));

			InitializeComponent();
		}

		#endregion


		#region Public properties

		public Rect? DefaultPreview
		{
			get => (Rect?)GetValue(DefaultPreviewProperty);
			set => SetValue(DefaultPreviewProperty, value);
		}

		public DragInfo Dragger
		{
			get => (DragInfo)GetValue(DraggerProperty);
			set => SetValue(DraggerProperty, value);
		}

		public bool IsSelectionInProgress
		{
			get => (bool)GetValue(IsSelectionInProgressProperty);

			set => SetValue(IsSelectionInProgressProperty, value);
		}

		public WpfObservableCollection<SlideObjectDropPoint> PageSlots { get; }

		/// <summary>
		/// Gets the height of the currently active slide.
		/// </summary>
		public double SlideHeight { get; }

		/// <summary>
		/// Gets the width of the currently active slide.
		/// </summary>
		public double SlideWidth { get; }

		#endregion


		#region Private methods

		/// <summary>
		/// Clears the progress flag and the drag before invoking the callback, then nulls it, so a
		/// second selection without a new Start throws.
		/// </summary>
		private void End(Slot slot)
		{
			if (_callback is null)
			{
				throw new InvalidOperationException("Must be started before it can End");
			}

			IsSelectionInProgress = false;
			Dragger = new DragInfo();

			CustomPositionDefinition definition = CustomPositionDefinition.Create(slot.Position);
			_callback(slot.Placeholder, definition);

			_callback = null;
		}

		/// <summary>
		/// Copies the placeholder's Left, Top, Width and Height into a geometry rectangle.
		/// </summary>
		private static Dratanor.Library.Geometry.Rectangle GetBounds(IPlaceholder placeholder)
		{
			Dratanor.Library.Geometry.Rectangle retval =
				new Dratanor.Library.Geometry.Rectangle(placeholder.Left, placeholder.Top, placeholder.Width,
					placeholder.Height);

			return retval;
		}

		private void OnPositionSelected(object sender, SelectPositionEventArgs e)
		{
			End(e.Slot);
			// Marks the event handled so it routes no further once the session has ended.
			e.Handled = true;
		}

		#endregion


		#region Protected methods

		/// <summary>
		/// Escape cancels without invoking the callback; the items in PageSlots are left unchanged.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				IsSelectionInProgress = false;
				_callback = null;
				Dragger = new DragInfo();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Unlike Escape, this leaves Dragger as it is.
		/// </summary>
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			IsSelectionInProgress = false;
			_callback = null;
			// nothing is reported here - the insertion session will not be ended - maybe the user will enter
			// focus to the range again
		}

		/// <summary>
		/// Only the left button starts a drag. The preview is cleared so it does not show alongside
		/// the drag rectangle.
		/// </summary>
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			Dragger = new DragInfo(e.GetPosition(this));
			DefaultPreview = null;
			e.Handled = true;
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			DefaultPreview = null;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point point = e.GetPosition(this);

			if (Dragger.IsDragging)
			{
				// Uniform (square) dragging applies while the current modifier state equals Shift.
				// It is checked on every move, so pressing or releasing Shift mid-drag takes
				// effect at once.
				bool isUniform = (ModifierKey.GetCurrent() == ModifierKey.Shift);
				Dragger = new DragInfo(Dragger.StartPoint, point, isUniform);
			}
			else
			{
				// The preview shows only when the pointer is directly over rootGrid, with its
				// top-left corner at the pointer, and not over a drop point or other child
				// element.
				if (e.OriginalSource == rootGrid)
				{
					DefaultPreview = new Rect(point.X, point.Y, _defaultSize.Width, _defaultSize.Height);
				}
				else
				{
					DefaultPreview = null;
				}
			}

			e.Handled = true;
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			// A release with no left press on this control since Start or the last End is ignored.
			if (!Dragger.IsDragging)
			{
				return;
			}

			double width = Dragger.Width;
			double height = Dragger.Height;
			// Both sides under 20 count as a click, so the default size is placed at Dragger's
			// Left and Top. A press at (100,100) and release at (105,110) gives 5 by 10, so the
			// default size is used at (100,100). A 30 by 2 drag keeps its own size.
			if ((width < 20) && (height < 20))
			{
				width = _defaultSize.Width;
				height = _defaultSize.Height;
			}

			// A drawn or clicked rectangle has no placeholder, so the callback receives an empty
			// Maybe.
			Slot retriever = new Slot(new Rectangle(Dragger.Left, Dragger.Top, width, height), null,
				Maybe<IPlaceholder>.Empty);
			End(retriever);

			e.Handled = true;
		}

		/// <summary>
		/// Returns without storing the callback when there is no active slide, so that callback is
		/// never invoked. Focus is taken so that Escape reaches OnKeyDown and focus loss can
		/// cancel.
		/// </summary>
		public void Start(Action<Maybe<IPlaceholder>, IPositionDefinition> callback, Size defaultSize)
		{
			ISlide slide = _documentWindow.ActiveSlide;
			if (slide is null)
			{
				return;
			}

			IEnumerable<Slot> slotSet = SlotPositioning.GetSlots(_slideInterfaceModel, _resultInspector, slide);
			_pageSlotsSource.UpdateItems(slotSet);

			_callback = callback;
			_defaultSize = defaultSize;

			Dragger = new DragInfo();

			IsSelectionInProgress = true;

			Keyboard.Focus(this);
		}

		#endregion
	}
}
