/*
 * Provides an editor for the size of one grid row or column: a text box showing the current value
 * and a toggle button that opens a menu for switching between fractional (star), fit-to-content
 * (auto) and fixed (pixel) sizing. The current size is read from the DefinitionArrangeResult
 * passed to the constructor, and this class does not modify it. Every change is reported by
 * raising the bubbling GridLengthChanged routed event, which carries a DimensionResizeRequest.
 * Typed values are committed when Enter is pressed or when the capture decorator releases mouse
 * capture. Subclasses supply the pixels-per-star figure used to convert the arranged size into a
 * star value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Events.Natives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Oak.UI.Gizmos.Common;
using static Dratanor.Elements.Panels.GridPanel;
using Dratanor.Oak.UI.Gizmos.Resizing;
using Dratanor.Oak.UI.Icons;
using Dratanor.UI.WpfControls;
using Dratanor.UI.WpfControls.Controls;
using GridLength = Dratanor.Elements.Primitives.GridLength;
using GridUnitType = Dratanor.Elements.Primitives.GridUnitType;
using Dratanor.Oak.UI.Gizmos;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Thickness = System.Windows.Thickness;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Visibility = System.Windows.Visibility;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Abstract because converting to star sizing needs CalculatePixelsPerStar, which derived
    /// classes implement.
    /// </summary>
    public abstract class DimensionResizeComboBox : Border
    {
        private const int c_fontSize = 11;
        /// <summary>
        /// Bubbles up the tree; handlers receive a
        /// DataRoutedEventArgs&lt;DimensionResizeRequest&gt; pairing the arrange result with the
        /// requested GridLength.
        /// </summary>
        public static readonly RoutedEvent GridLengthChangedEvent;

        /// <summary>
        /// The border style must be created before the button style, because CreateButtonStyle
        /// reads s_toggleButtonBorderStyle; swapping the two lines would give the template a null
        /// style.
        /// </summary>
        static DimensionResizeComboBox()
        {
            GridLengthChangedEvent = EventManager.RegisterRoutedEvent("GridLengthChanged", 
                RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DimensionResizeComboBox));
            s_toggleButtonBorderStyle = CreateBorderStyle();
            s_toggleButtonStyle = CreateButtonStyle();
        }

        /// <summary>
        /// The icon library is used on the next lines without a check, so a null library fails
        /// immediately; a null arrange result throws ArgumentNullException.
        /// </summary>
        public DimensionResizeComboBox(IIconGeometryLibrary iconGeometryLibrary, DefinitionArrangeResult dimensionArrangeResult)
        {
            _iconGeometryLibrary = iconGeometryLibrary;
            _dimensionArrangeResult =  dimensionArrangeResult ?? throw new ArgumentNullException("dimensionArrangeResult");
            _relativeData = _iconGeometryLibrary.GetGeometry(AbstractIcons.ExposeRelative);
            _autoData = _iconGeometryLibrary.GetGeometry(AbstractIcons.ExposeAuto);
            _fixedData = _iconGeometryLibrary.GetGeometry(AbstractIcons.ExposeFixed);

            // Freezing makes the brush immutable and skips change tracking for it.
            Background = new SolidColorBrush(Colors.White);
            Background.Freeze();

            // The right edge is left open because the toggle button's bordered box in column 1
            // supplies the dividing line, so the two borders do not double up.
            Border leftBorder = new Border
            {
                UseLayoutRounding = true,
                BorderThickness = new Thickness(1, 1, 0, 1),
                BorderBrush = GizmoBrushes.GruntGray400
            };

            leftBorder.SetValue(Grid.ColumnProperty, 0);
            leftBorder.SetValue(Grid.RowProperty, 0);

            _textBox = CreateTextBox();
            leftBorder.Child = _textBox;

            // SetState at the end of the constructor replaces this Data for every supported unit
            // type, so this geometry only serves as the initial value.
            Geometry path = _iconGeometryLibrary.GetGeometry(AbstractIcons.AutoSplit);            
            _toggleButtonPath = new Path
            {
                Data = path,
                Fill = GizmoBrushes.GruntGray700,
                Width = 24,
                Height = 24
            };

            // Must run after _toggleButtonPath is assigned, because the button's content wraps
            // that path.
            _toggleButton = CreateToggleButton();

            Grid grid = CreateMainGrid();
            grid.Children.Add(leftBorder);
            grid.Children.Add(_toggleButton);

            // SubTree capture covers the whole grid; capture is established when the text box is
            // about to gain keyboard focus, and its release triggers a commit.
            _captureDecorator = new MouseCaptureServiceDecorator(CaptureMode.SubTree)
            {
                Child = grid
            };            

            // Releasing capture commits pending text, but without forcing: an unchanged value
            // raises no event.
            _listener.SubscribeStrong<MouseCaptureServiceDecorator, EventArgs>(_captureDecorator.CaptureReleased, OnMouseCaptureReleased);

            // Must follow CreateToggleButton, because the menu uses _toggleButton as its
            // PlacementTarget.
            _contextMenu = CreateContextMenu();
            _toggleButton.ContextMenu = _contextMenu;
            // Closing the menu by any route unchecks the toggle button, so its checked state keeps
            // matching the menu.
            _listener.SubscribeStrong<object, RoutedEventArgs>(new NativeRoutedEvent(e => _toggleButton.ContextMenu.Closed += e,
                e => _toggleButton.ContextMenu.Closed -= e), OnContextMenuClosed);
            _listener.SubscribeStrong<object, RoutedEventArgs>(new NativeRoutedEvent(e => _toggleButton.Click += e,
                e => _toggleButton.Click -= e), OnToggleButtonClicked);

            Child = _captureDecorator;

            // Shows the text and icon for the measured unit type; any type other than Auto, Star
            // or Pixel throws NotSupportedException from the constructor.
            SetState(_dimensionArrangeResult.MeasureResult.Size.GridUnitType);
        }
        
        /// <summary>
        /// Final arranged size in pixels; it becomes the fixed value when switching to Fixed and
        /// the numerator when converting to star.
        /// </summary>
        protected double ActualSize => _dimensionArrangeResult.FinalSize;        

        /// <summary>
        /// Read fresh from the arrange result on each access; used for displaying, reverting and
        /// comparing typed values.
        /// </summary>
        protected GridLength GridLength => _dimensionArrangeResult.MeasureResult.Size;

        /// <summary>
        /// True while the text is being edited or the sizing menu is open.
        /// </summary>
        public bool HasFocus => _textBox.IsKeyboardFocusWithin || _contextMenu.IsOpen;

        /// <summary>
        /// Returns how many pixels one star unit represents and whether any star sizing exists; the
        /// star menu falls back to 1 when hasStar is false or the result is not above zero.
        /// </summary>
        protected abstract double CalculatePixelsPerStar(out bool hasStar);

        /// <summary>
        /// The guards run in order and each one returns silently, so text that fails
        /// double.TryParse (current culture) or is negative leaves _isDirty set. The unit type is
        /// kept from the current GridLength: with Pixel 120 and typed "150", the request is
        /// GridLength(150, Pixel). Enter passes forcePropagation, so it raises the event even when
        /// the value equals the current one.
        /// </summary>
        private void CommitTextBoxValue(bool forcePropagation)
        {
            if (!_textBox.IsKeyboardFocusWithin)
            {
                return;
            }

            if (!double.TryParse(_textBox.Text, out double result))
            {
                return;
            }
            
            if (result < 0)
            {
                return;
            }

            if (!_isDirty)
            {
                return;
            }

            _isDirty = false;
                        
            GridLength gridLength = new GridLength(result, GridLength.GridUnitType);
            if (forcePropagation || gridLength != GridLength)
            {
                OnGridLengthChanged(gridLength);
            }
        }

        /// <summary>
        /// Gives the button an 18×18 gray box with a one-pixel border; the button template applies
        /// it to its named Border.
        /// </summary>
        private static Style CreateBorderStyle()
        {
            Style borderStyle = new Style
            {
                Setters =
                {
                    new Setter(WidthProperty, 18d),
                    new Setter(HeightProperty, 18d),
                    new Setter(BorderThicknessProperty, new Thickness(1)),
                    new Setter(BorderBrushProperty, GizmoBrushes.GruntGray400),
                    new Setter(BackgroundProperty, GizmoBrushes.GruntGray300)
                }
            };
            
            return borderStyle;
        }

        /// <summary>
        /// Replaces the ToggleButton chrome with a named Border holding a centered
        /// ContentPresenter; the template's trigger darkens that border while the mouse is over the
        /// button.
        /// </summary>
        private static Style CreateButtonStyle()
        {
            Trigger trigger = new Trigger
            {
                Property = IsMouseOverProperty,
                Value = true
            };
            // The target name must match the "buttonBorder" name given to the border factory
            // below, or the trigger cannot find its element.
            trigger.Setters.Add(new Setter(BackgroundProperty, GizmoBrushes.GruntGray400, "buttonBorder"));

            FrameworkElementFactory contentPresenter = new FrameworkElementFactory(typeof(ContentPresenter));

            contentPresenter.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            contentPresenter.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border), "buttonBorder");
                       
            border.SetValue(StyleProperty, s_toggleButtonBorderStyle);
            border.AppendChild(contentPresenter);

            var controlTemplate = new ControlTemplate(typeof(ToggleButton))
            {
                VisualTree = border
            };
            controlTemplate.Triggers.Add(trigger);

            Setter templateSetter = new Setter(Control.TemplateProperty, controlTemplate);

            Style buttonStyle = new Style
            {
                Setters =
                {
                    templateSetter
                }
            };           

            return buttonStyle;
        }

        /// <summary>
        /// Each of the three items sets the matching state, unchecks the toggle button and raises
        /// GridLengthChanged; the menu opens below the toggle button.
        /// </summary>
        private ExtendedContextMenu CreateContextMenu()
        {
            ExtendedContextMenuItem starMenuItem = new ExtendedContextMenuItem()
            {
                Header = "Fractional",
                Icon = AbstractIcons.ExposeRelative
            };
            _listener.SubscribeStrong<object, RoutedEventArgs>(
                new NativeRoutedEvent(e => starMenuItem.Click += e, e => starMenuItem.Click -= e), OnStarMenuItemClicked);

            ExtendedContextMenuItem autoMenuItem = new ExtendedContextMenuItem()
            {
                Header = "Fit to content",
                Icon = AbstractIcons.ExposeAuto
            };
            _listener.SubscribeStrong<object, RoutedEventArgs>(
                new NativeRoutedEvent(e => autoMenuItem.Click += e, e => autoMenuItem.Click -= e), OnAutoMenuItemClicked);

            ExtendedContextMenuItem pixelMenuItem = new ExtendedContextMenuItem()
            {
                Header = "Fixed",
                Icon = AbstractIcons.ExposeFixed
            };
            _listener.SubscribeStrong<object, RoutedEventArgs>(
                new NativeRoutedEvent(e => pixelMenuItem.Click += e, e => pixelMenuItem.Click -= e), OnPixelMenuItemClicked);

            ExtendedContextMenu contextMenu = new ExtendedContextMenu
            {
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
                PlacementTarget = _toggleButton,
                Items =
                {
                    starMenuItem, 
                    autoMenuItem,
                    pixelMenuItem
                }
            };

            return contextMenu;
        }

        /// <summary>
        /// Column 0 holds the text box border and column 1 the toggle button; Auto sizes let the
        /// pair shrink to their content and be centered.
        /// </summary>
        private Grid CreateMainGrid()
        {
            Grid grid = new Grid
            {
                VerticalAlignment = VerticalAlignment.Center
            };

            ColumnDefinition columnDefinition1 = new ColumnDefinition
            {
                Width = System.Windows.GridLength.Auto
            };

            ColumnDefinition columnDefinition2 = new ColumnDefinition
            {
                Width = System.Windows.GridLength.Auto
            };

            grid.ColumnDefinitions.Add(columnDefinition1);
            grid.ColumnDefinitions.Add(columnDefinition2);
            
            RowDefinition rowDefinition = new RowDefinition
            {
                Height = System.Windows.GridLength.Auto
            };
            grid.RowDefinitions.Add(rowDefinition);

            grid.HorizontalAlignment = HorizontalAlignment.Center;

            return grid;
        }
        

        /// <summary>
        /// Gaining focus reformats the text and starts mouse capture; key presses drive committing,
        /// reverting and the dirty flag.
        /// </summary>
        private TextBox CreateTextBox()
        {
            ClickSelectTextBox textBox = new ClickSelectTextBox
            {
                UseLayoutRounding = true,
                FontSize = c_fontSize,
                BorderThickness = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 1, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Center,
                Foreground = GizmoBrushes.GruntGray700
            };
                                    
            _listener.SubscribeStrong<object, KeyboardFocusChangedEventArgs>(
                new NativeKeyboardFocusChangedEvent<object>(e => textBox.PreviewGotKeyboardFocus += e,
                    e => textBox.PreviewGotKeyboardFocus -= e), TextBoxOnPreviewGotKeyboardFocus);

            _listener.SubscribeStrong<object, KeyEventArgs>(
                new NativeWpfKeyEvent<object>(e => textBox.KeyDown += e, e => textBox.KeyDown -= e),
                TextBoxOnKeyDown);

            return textBox;
        }

        /// <summary>
        /// Not focusable, so clicking the button does not take keyboard focus;
        /// OverridesDefaultStyle makes s_toggleButtonStyle the only style applied.
        /// </summary>
        private ToggleButton CreateToggleButton()
        {
            ToggleButton toggleButton = new ToggleButton
            {
                UseLayoutRounding = true,
                Cursor = Cursors.Hand,
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Padding = new Thickness(0),
                FocusVisualStyle = null,
                OverridesDefaultStyle = true,
                Style = s_toggleButtonStyle,
                Focusable = false
            };

            toggleButton.SetValue(Grid.ColumnProperty, 1);
            toggleButton.SetValue(Grid.RowProperty, 0);

            // Scales the 24×24 icon path down to a 12×12 box.
            Viewbox viewbox = new Viewbox
            {
                Width = 12,
                Height = 12
            };
            viewbox.Child = _toggleButtonPath;

            toggleButton.Content = viewbox;

            return toggleButton;
        }

        private void OnAutoMenuItemClicked(object sender, RoutedEventArgs e)
        {
            SetState(GridUnitType.Auto);
            _toggleButton.IsChecked = false;

            // Auto sizing ignores the numeric part, so 1 is used as its value.
            GridLength gridLength = new GridLength(1, GridUnitType.Auto);
            OnGridLengthChanged(gridLength);
        }

        private void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            _toggleButton.IsChecked = false;
        }

        private void OnMouseCaptureReleased(MouseCaptureServiceDecorator sender, EventArgs args)
        {
            CommitTextBoxValue(false);
        }

        private void OnPixelMenuItemClicked(object sender, RoutedEventArgs e)
        {
            SetState(GridUnitType.Pixel);
            _toggleButton.IsChecked = false;

            // Fixes the definition at its current arranged size; for example, a column arranged at
            // 137.5 px becomes GridLength(137.5, Pixel), so its size on screen stays the same.
            GridLength gridLength = new GridLength(ActualSize, GridUnitType.Pixel);
            OnGridLengthChanged(gridLength);
        }

        private void OnStarMenuItemClicked(object sender, RoutedEventArgs e)
        {
            // Converts the arranged size to star units. For example, 300 px at 100 pixels per star
            // gives 3*. The fallback of 1 also avoids dividing by zero.
            double pixelsPerUnit = CalculatePixelsPerStar(out bool hasStar);
            double value;
            if (!hasStar || pixelsPerUnit.IsLessThanOrCloseTo(0))
            {
                value = 1;
            }
            else
            {                
                value = ActualSize / pixelsPerUnit;
            }
            
            SetState(GridUnitType.Star);
            _toggleButton.IsChecked = false;

            GridLength gridLength = new GridLength(value, GridUnitType.Star);
            OnGridLengthChanged(gridLength);
        }

        /// <summary>
        /// Protected so derived classes can raise size requests through the same event; the arrange
        /// result tells handlers which definition to resize.
        /// </summary>
        protected void OnGridLengthChanged(GridLength gridLength)
        {            
            var request = new DimensionResizeRequest(_dimensionArrangeResult, gridLength);
            RaiseEvent(new DataRoutedEventArgs<DimensionResizeRequest>(request, GridLengthChangedEvent));
        }

        private void OnToggleButtonClicked(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as false, so the menu closes.
            _contextMenu.IsOpen = _toggleButton.IsChecked.GetValueOrDefault();            
        }

        /// <summary>
        /// Star text takes a literal "x" suffix (2.5 → "2.5x", 1.333 → "1.33x"); pixel text has at
        /// most two decimals (120 → "120"); Auto hides the text box.
        /// </summary>
        private void SetState(GridUnitType gridUnitType)
        {
            switch (gridUnitType)
            {
                case GridUnitType.Auto:
                    _textBox.Visibility = Visibility.Collapsed;
                    _toggleButtonPath.Data = _autoData;
                    break;

                case GridUnitType.Star:
                    _textBox.Visibility = Visibility.Visible;
                    _textBox.Text = GridLength.Value.ToString("0.##x", CultureInfo.CurrentCulture);
                    _toggleButtonPath.Data = _relativeData;
                    break;

                case GridUnitType.Pixel:
                    _textBox.Visibility = Visibility.Visible;
                    _textBox.Text = GridLength.Value.ToString("0.##", CultureInfo.CurrentCulture);
                    _toggleButtonPath.Data = _fixedData;
                    break;

                default:
                    throw new NotSupportedException("We do not support this type of grid unit.");
            }
        }

        /// <summary>
        /// Any key other than Enter or Escape, including navigation keys, marks the text dirty.
        /// </summary>
        private void TextBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    CommitTextBoxValue(true);
                    // Puts the caret at the end of the text after committing.
                    _textBox.Select(_textBox.Text.Length, 0);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // Escape restores the formatted current value and clears the dirty flag, so a
                    // later capture release commits nothing; the key is not marked handled.
                    _textBox.Text = GridLength.Value.ToString(GridLength.GridUnitType == GridUnitType.Star ? "0.##x" : "0.##", CultureInfo.CurrentCulture);
                    _isDirty = false;
                    break;
                default:
                    _isDirty = true;
                    break;
            }
        }

        /// <summary>
        /// Reformats the text from the current GridLength before editing starts; Auto leaves it
        /// alone because the box is collapsed in that state.
        /// </summary>
        private void TextBoxOnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            switch (GridLength.GridUnitType)
            {
                case GridUnitType.Pixel  :
                    _textBox.Text = GridLength.Value.ToString("0.##", CultureInfo.CurrentCulture);
                    break;
                case GridUnitType.Star:
                    _textBox.Text = GridLength.Value.ToString("0.##x", CultureInfo.CurrentCulture);
                    break;
            }

            // Starting capture here lets a later capture release commit the typed value through
            // OnMouseCaptureReleased.
            _captureDecorator.EstablishCapture();
        }

        private readonly IIconGeometryLibrary _iconGeometryLibrary;
        private readonly TextBox _textBox;
        private readonly ToggleButton _toggleButton;
        private readonly ExtendedContextMenu _contextMenu;
        private readonly Path _toggleButtonPath;
        /// <summary>
        /// The three icon geometries that SetState puts on the toggle button path, one for each
        /// unit type.
        /// </summary>
        private readonly Geometry _relativeData;
        private readonly Geometry _autoData;
        private readonly Geometry _fixedData;
        private readonly MouseCaptureServiceDecorator _captureDecorator;
        /// <summary>
        /// The single source of both GridLength and ActualSize, and part of every request raised.
        /// </summary>
        private readonly DefinitionArrangeResult _dimensionArrangeResult;
        private static readonly Style s_toggleButtonBorderStyle;
        private static readonly Style s_toggleButtonStyle;
        /// <summary>
        /// Set by any key other than Enter or Escape; CommitTextBoxValue raises nothing while it is
        /// false.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Holds the strong subscriptions made for the text box, toggle button, menu items, menu
        /// and capture decorator.
        /// </summary>
        private EventListener _listener;
    }
}
