/*
 * Lets the user drag on an overlay canvas to add blur, crop, rectangle or number-counter edits to
 * an ImageSnippet. Every mouse event goes through HandleMouseInteraction, which clears and redraws
 * the overlay. While the left button is held, it tracks a drag rectangle and draws a tool preview.
 * On release it draws hover graphics and turns a finished drag into an operation scaled to image
 * pixels. The snippet is never mutated: AddOperation, RemoveOperation and RemoveAllOperations
 * return a snippet that is assigned back. Closing the editor passes the final snippet to
 * ConfirmEditCommand.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.DTO;
using Dratanor.Oak.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dratanor.Oak.UI.Controls {
    /// <summary>
    /// Interaction logic for ImageSnippetEditor.xaml
    /// </summary>
    public partial class ImageSnippetEditor : UserControl, IViewable, ICloseHandler {
        /// <summary>
        /// Hit radius of a remove button. It matches the drawn button's diameter of 16.
        /// </summary>
        private const int c_removeButtonRadius = 8;

        public static readonly DependencyProperty ImageSnippetProperty =
            DependencyProperty.Register("ImageSnippet", typeof(ImageSnippet), typeof(ImageSnippetEditor));

        public static readonly DependencyProperty SelectedToolProperty = DependencyProperty.Register("SelectedToolType",
            typeof(ToolType), typeof(ImageSnippetEditor));

        /// <summary>
        /// True from the first pressed event of a drag until release. This makes each drag create
        /// exactly one edit, and it blocks removal while a drag is pending.
        /// </summary>
        private bool _createEditStarted;
        private Point _holdStartPosition;

        /// <summary>
        /// Canvas coordinates, always normalized so that Width and Height are non-negative.
        /// </summary>
        private Int32Rect _selectionArea;

        public ImageSnippetEditor(ImageSnippet imageSnippet) {
            InitializeComponent();

            // default tool
            SelectedToolType = ToolType.Blur;

            ChangeToolCommand = new RelayCommand<ToolType>(OnToolChangeCommand);

            ImageSnippet = imageSnippet;
        }

        public ICommand ChangeToolCommand { get; }
        /// <summary>
        /// Set by the owner and executed with the snippet in HandleClosed.
        /// </summary>
        public ICommand ConfirmEditCommand { get; set; }

        public ImageSnippet ImageSnippet {
            get => (ImageSnippet)GetValue(ImageSnippetProperty);
            set => SetValue(ImageSnippetProperty, value);
        }

        public ToolType SelectedToolType {
            get => (ToolType)GetValue(SelectedToolProperty);
            set => SetValue(SelectedToolProperty, value);
        }

        /// <summary>
        /// Shows a remove button for each operation under the mouse, or whose button is under the
        /// mouse. Crop edits invert the hit test, so their button appears while hovering outside
        /// the kept area. Only blur edits also get a light-gray outline of their area.
        /// </summary>
        private void AddHoverGraphics(Point mousePosition) {
            // Hovering over a finalized image edit
            foreach (var operation in ImageSnippet.Operations) {
                var removeButtonPosition = GetRemoveButtonPosition(operation);
                var onRemoveButton = IsPointInsideRadius(mousePosition, removeButtonPosition, c_removeButtonRadius);

                if (operation.IsMouseInsideSelection(mousePosition) || onRemoveButton) {
                    if (operation is BlurEdit)
                        AddOverlayBorder(operation.ScreenEditArea.X, operation.ScreenEditArea.Y,
                            operation.ScreenEditArea.Width, operation.ScreenEditArea.Height,
                            Brushes.LightGray, 1);

                    AddRemoveButtonUI(removeButtonPosition, onRemoveButton);
                }
            }
        }

        private void AddInEditGraphics() {
            // Hovering over the editor canvas when tool is enabled
            switch (SelectedToolType) {
                case ToolType.Blur:
                    // Blur preview: white at alpha 160 of 255 over the selection, with a dark-gray
                    // border.
                    var blurColor = Color.FromArgb(160, 255, 255, 255);
                    var blurBrush = new SolidColorBrush(blurColor);
                    AddOverlayBorder(_selectionArea.X, _selectionArea.Y, _selectionArea.Width, _selectionArea.Height,
                        Brushes.DarkGray, 1);
                    AddOverlayRectangle(_selectionArea.X, _selectionArea.Y, _selectionArea.Width, _selectionArea.Height,
                        blurBrush);
                    break;
                case ToolType.Crop:
                    // Dims the four bands around the selection in the same layout as
                    // CropEdit.Apply, but sized to the canvas.
                    var canvasWidth = (int)overlayCanvas.ActualWidth;
                    var canvasHeight = (int)overlayCanvas.ActualHeight;
                    var cropColor = Color.FromArgb(100, 0, 0, 0);
                    var cropBrush = new SolidColorBrush(cropColor);

                    AddOverlayRectangle(0, 0, _selectionArea.X, canvasHeight, cropBrush);
                    AddOverlayRectangle(_selectionArea.X + _selectionArea.Width, 0,
                        canvasWidth - _selectionArea.Width - _selectionArea.X,
                        canvasHeight, cropBrush);
                    AddOverlayRectangle(_selectionArea.X, 0, _selectionArea.Width, _selectionArea.Y, cropBrush);
                    AddOverlayRectangle(_selectionArea.X, _selectionArea.Y + _selectionArea.Height,
                        _selectionArea.Width,
                        canvasHeight - _selectionArea.Y - _selectionArea.Height, cropBrush);
                    break;
                case ToolType.DrawRectangle:
                    AddOverlayBorder(_selectionArea.X, _selectionArea.Y, _selectionArea.Width, _selectionArea.Height,
                        Brushes.Red, 3);
                    break;
            }
        }

        /// <summary>
        /// Elements are placed with Canvas attached properties. Each mouse event clears the
        /// overlay, so they last only until the next event.
        /// </summary>
        private void AddOverlayBorder(int x, int y, int width, int height, Brush brush, double thickness) {
            var border = new Border {
                BorderThickness = new Thickness(thickness),
                BorderBrush = brush,
                Width = width,
                Height = height
            };

            overlayCanvas.Children.Add(border);
            Canvas.SetLeft(border, x);
            Canvas.SetTop(border, y);
        }

        private void AddOverlayRectangle(int x, int y, int width, int height, Brush brush) {
            var rectangle = new Rectangle {
                Width = width,
                Height = height,
                Fill = brush
            };

            overlayCanvas.Children.Add(rectangle);
            Canvas.SetLeft(rectangle, x);
            Canvas.SetTop(rectangle, y);
        }

        /// <summary>
        /// Draws a 16-wide circle centred on position with a cross through it at ±45 degrees. With
        /// crossRadius 6, each end is offset by about 4.24 on both axes. The cross is dark red when
        /// the pointer is on the button.
        /// </summary>
        private void AddRemoveButtonUI(Point position, bool active) {
            var buttonRadius = 16;
            var ellipse = new Ellipse {
                Width = buttonRadius,
                Height = buttonRadius,
                Stroke = Brushes.LightGray,
                StrokeThickness = 1,
                Fill = new SolidColorBrush(Colors.White)
            };
            overlayCanvas.Children.Add(ellipse);

            Canvas.SetLeft(ellipse, position.X - buttonRadius / 2);
            Canvas.SetTop(ellipse, position.Y - buttonRadius / 2);

            var crossRadius = 6;

            var line1 = new Line {
                X1 = position.X + crossRadius * Math.Sin(Math.PI / 4),
                Y1 = position.Y + crossRadius * Math.Cos(Math.PI / 4),
                X2 = position.X - crossRadius * Math.Sin(Math.PI / 4),
                Y2 = position.Y - crossRadius * Math.Cos(Math.PI / 4),
                Stroke = active ? Brushes.DarkRed : Brushes.DarkGray,
                StrokeThickness = 1.5
            };

            var line2 = new Line {
                X1 = position.X + crossRadius * Math.Sin(-Math.PI / 4),
                Y1 = position.Y + crossRadius * Math.Cos(-Math.PI / 4),
                X2 = position.X - crossRadius * Math.Sin(-Math.PI / 4),
                Y2 = position.Y - crossRadius * Math.Cos(-Math.PI / 4),
                Stroke = active ? Brushes.DarkRed : Brushes.DarkGray,
                StrokeThickness = 1.5
            };

            overlayCanvas.Children.Add(line1);
            overlayCanvas.Children.Add(line2);
        }

        /// <summary>
        /// Maps the canvas selection to image pixels by proportion, with each value truncated. On a
        /// 400-wide canvas over a 1200-wide image, X=100 becomes 300 and Width=50 becomes 150.
        /// </summary>
        private void CreateNewEdit() {
            var imageEditArea = new Int32Rect {
                X = (int) (_selectionArea.X / overlayCanvas.ActualWidth * ImageSnippet.Image.Width),
                Y = (int) (_selectionArea.Y / overlayCanvas.ActualHeight * ImageSnippet.Image.Height),
                Width = (int) (_selectionArea.Width / overlayCanvas.ActualWidth * ImageSnippet.Image.Width),
                Height = (int) (_selectionArea.Height / overlayCanvas.ActualHeight * ImageSnippet.Image.Height)
            };

            switch (SelectedToolType) {
                case ToolType.Blur:
                    // A click without movement has zero area, so it adds no blur, crop or
                    // rectangle edit.
                    if (imageEditArea.HasArea)
                        ImageSnippet = ImageSnippet.AddOperation(new BlurEdit(_selectionArea, imageEditArea));

                    break;
                case ToolType.Crop:
                    if (imageEditArea.HasArea)
                        ImageSnippet = ImageSnippet.AddOperation(new CropEdit(_selectionArea, imageEditArea));
                    break;
                case ToolType.DrawRectangle:
                    if (imageEditArea.HasArea)
                        ImageSnippet = ImageSnippet.AddOperation(new DrawRectangleEdit(_selectionArea, imageEditArea));
                    break;
                case ToolType.NumberCounter:
                    // The counter is added even for a plain click and is centred on the
                    // selection's top-left corner. The canvas-per-image ratio lets it work out its
                    // screen radius.
                    ImageSnippet = ImageSnippet.AddOperation(new NumberCounterEdit(_selectionArea, imageEditArea, overlayCanvas.ActualWidth / ImageSnippet.Image.Width));
                    break;
            }
        }

        /// <summary>
        /// A lazy iterator that re-reads ImageSnippet.Operations on every Count() or Last() call.
        /// </summary>
        private IEnumerable<ImageSnippetEditOperation> GetOperationsWhereMouseIsOverRemoveButton(Point mousePosition) {
            foreach (var operation in ImageSnippet.Operations) {
                var removeButtonPosition = GetRemoveButtonPosition(operation);

                if (IsPointInsideRadius(mousePosition, removeButtonPosition, c_removeButtonRadius))
                    yield return operation;
            }
        }

        private Point GetRemoveButtonPosition(ImageSnippetEditOperation operation) {
            // The number counter's ScreenEditArea X and Y are its centre, so its button sits one
            // radius right of and above that point. Other edits put their button on the top-right
            // corner.
            if (operation is NumberCounterEdit numberCounterEdit) {
                var screenEditWidth = (int)numberCounterEdit.GetScreenRadius();
                return new Point(operation.ScreenEditArea.X + screenEditWidth, operation.ScreenEditArea.Y - screenEditWidth);
            }

            return new Point(operation.ScreenEditArea.X + operation.ScreenEditArea.Width, operation.ScreenEditArea.Y);
        }

        private void HandleMouseInteraction(Point mousePosition, bool leftMousePressed) {
            Cursor cursor = Cursors.Cross;
            var wherePosOverRemveButton = GetOperationsWhereMouseIsOverRemoveButton(mousePosition);
            // Cleared on every call, so the overlay shows only what this call draws.
            overlayCanvas.Children.Clear();

            if (leftMousePressed) {
                // Pressing on a remove button starts no drag, which leaves the removal to
                // MouseButtonUp.
                if (wherePosOverRemveButton.Count() > 0)
                    return;

                if (!_createEditStarted) {
                    _holdStartPosition = mousePosition;
                    _createEditStarted = true;

                    // Starting a crop drag drops any existing crop first.
                    if (SelectedToolType == ToolType.Crop) {
                        // Since there can only be one crop
                        ImageSnippet = ImageSnippet.RemoveAllOperations(edit => edit is CropEdit);
                    }
                }

                // Dragging from (200, 150) to (120, 180) gives a delta of (-80, 30), so the
                // selection is X=120, Y=150, Width=80, Height=30.
                var delta = mousePosition - _holdStartPosition;
                _selectionArea.X = (int) (_holdStartPosition.X + Math.Min(0, delta.X));
                _selectionArea.Y = (int) (_holdStartPosition.Y + Math.Min(0, delta.Y));
                _selectionArea.Width = (int) Math.Abs(delta.X);
                _selectionArea.Height = (int) Math.Abs(delta.Y);

                AddInEditGraphics();
            }
            else {
                AddHoverGraphics(mousePosition);

                if (wherePosOverRemveButton.Count() > 0)
                    cursor = Cursors.Hand;

                // The flag is cleared before the edit is created, so later released events do not
                // add it again.
                if (_createEditStarted) {
                    _createEditStarted = false;

                    CreateNewEdit();
                }
            }

            Cursor = cursor;
        }

        private void OnToolChangeCommand(ToolType toolType) {
            SelectedToolType = toolType;
        }

        protected void CanvasMouseDown(object sender, MouseEventArgs e) {
            var mousePosition = e.GetPosition(overlayCanvas);
            HandleMouseInteraction(mousePosition, true);
        }

        protected void CanvasMouseLeave(object sender, MouseEventArgs e) {
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// A move with the button up finishes a pending drag in the same way a button-up does.
        /// </summary>
        protected void CanvasMouseMove(object sender, MouseEventArgs e) {
            var mousePosition = e.GetPosition(overlayCanvas);
            HandleMouseInteraction(mousePosition, e.LeftButton == MouseButtonState.Pressed);
        }

        public void HandleClosed() {
            ConfirmEditCommand?.Execute(ImageSnippet);
        }

        /// <summary>
        /// Closing is never cancelled.
        /// </summary>
        public void HandleClosing(out bool cancel) {
            cancel = false;
        }

        /// <summary>
        /// Strict Euclidean distance, so a point exactly on the radius misses.
        /// </summary>
        public bool IsPointInsideRadius(Point point, Point center, int radius) {
            return (point - center).Length < radius;
        }

        /// <summary>
        /// Removal happens only when no drag is pending. If several buttons overlap, the last
        /// matching operation is removed. The released-state call then redraws the hover graphics.
        /// </summary>
        protected void MouseButtonUp(object sender, MouseEventArgs e) {
            var mousePosition = e.GetPosition(overlayCanvas);
            var hittedOperations = GetOperationsWhereMouseIsOverRemoveButton(mousePosition);

            if (!_createEditStarted && hittedOperations.Count() > 0)
                ImageSnippet = ImageSnippet.RemoveOperation(hittedOperations.Last());

            HandleMouseInteraction(mousePosition, false);
        }
    }
}
