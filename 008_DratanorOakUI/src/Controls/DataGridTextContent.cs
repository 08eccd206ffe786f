/*
 * Supplies the text cell content for the data grid: a TextBlock for display and a TextBox for
 * editing, each built fresh per call, styled through the base ApplyStyle and bound on its Text
 * property through ApplyBinding. The static constructor makes two lazily built, sealed styles the
 * metadata defaults for the element style properties. Typed input reaches OnCellInput, which
 * starts an edit. PrepareCellForEdit then focuses the TextBox and does one of three things: seeds
 * it with the typed text, places the caret under the mouse, or selects all existing text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.UI.Controls.DataGridEditor;

namespace Dratanor.Oak.UI.Controls
{
    internal sealed class DataGridTextContent : DataGridContent
    {
        private static Style s_defaultEditingElementStyle;
        private static Style s_defaultElementStyle;

        public DataGridTextContent()
        {
        }

        /// <summary>
        /// Overriding the metadata makes the shared styles the defaults for this type only. Reading
        /// DefaultElementStyle and DefaultEditingElementStyle here builds both styles when the type
        /// is first initialized.
        /// </summary>
        static DataGridTextContent()
        {
            ElementStyleProperty.OverrideMetadata(typeof(DataGridTextContent), new FrameworkPropertyMetadata(DefaultElementStyle));
            EditingElementStyleProperty.OverrideMetadata(typeof(DataGridTextContent), new FrameworkPropertyMetadata(DefaultEditingElementStyle));
        }

        public static Style DefaultEditingElementStyle
        {
            get
            {
                // The style is built once and cached. Seal makes it read-only, so the single
                // instance can be shared by the editing TextBoxes.
                if (s_defaultEditingElementStyle == null)
                {
                    // Strips the TextBox chrome so the editor sits flush inside the cell. It
                    // right-aligns content to match the display TextBlock and uses a black caret
                    // with a faint black selection.
                    var style = new Style(typeof(TextBox))
                    {
                        Setters =
                        {
                            new Setter(Control.BorderThicknessProperty, new Thickness(0)),
                            new Setter(Control.PaddingProperty, new Thickness(0)),
                            new Setter(FrameworkElement.MarginProperty, new Thickness(1)),
                            new Setter(Control.BackgroundProperty, Brushes.Transparent),
                            new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                            new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch),
                            new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center),
                            new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Right),
                            new Setter(TextBoxBase.SelectionBrushProperty, Brushes.Black),
                            new Setter(TextBoxBase.SelectionOpacityProperty, 0.2),
                            new Setter(TextBoxBase.CaretBrushProperty, Brushes.Black)
                        }
                    };

                    style.Seal();

                    s_defaultEditingElementStyle = style;
                }

                return s_defaultEditingElementStyle;
            }
        }

        public static Style DefaultElementStyle
        {
            get
            {
                if (s_defaultElementStyle == null)
                {
                    // Frozen so the brush can be held by the sealed style and cannot change
                    // afterwards.
                    var selectedCellBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 235));
                    selectedCellBackgroundBrush.Freeze();

                    var style = new Style(typeof(TextBlock))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.PaddingProperty, new Thickness(3, 1, 3, 1)),
                            new Setter(TextBlock.MarginProperty, new Thickness(0)),
                            new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                            new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right),
                            new Setter(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Stretch),
                            new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis),
                            new Setter(TextBlock.BackgroundProperty, Brushes.Transparent)
                        }
                    };

                    // The binding has no source, so CellType is read from the TextBlock's
                    // DataContext. When it equals DataGridCellType.Edited, the background switches
                    // to the highlight brush.
                    var dataTrigger = new DataTrigger
                    {
                        Binding = new Binding("CellType"),
                        Value = DataGridCellType.Edited
                    };

                    dataTrigger.Setters.Add(new Setter(TextBlock.BackgroundProperty, selectedCellBackgroundBrush));

                    style.Triggers.Add(dataTrigger);

                    style.Seal();

                    s_defaultElementStyle = style;
                }

                return s_defaultElementStyle;
            }
        }

        private string ConvertTextForEdit(string s)
        {
            // A lone backspace character as typed input becomes empty text, so an edit started by
            // it opens with an empty editor instead of inserting the control character.
            if (s == "\x8")
            {
                s = string.Empty;
            }

            return s;
        }

        private static bool PlaceCaretOnTextBox(TextBox textBox, Point position)
        {
            // With snapToText false, a point that is not over a character gives -1 and the caret
            // is left alone, so the caller falls back to selecting all text.
            int characterIndexFromPoint = textBox.GetCharacterIndexFromPoint(position, snapToText: false);
            if (characterIndexFromPoint >= 0)
            {
                textBox.Select(characterIndexFromPoint, 0);
                return true;
            }

            return false;
        }

        private void SyncProperties(FrameworkElement e)
        {
        }

        public override FrameworkElement GenerateEditingElement(DataGridCell cell, IDataGridDataSource dataSource)
        {
            var textBox = new TextBox();
            SyncProperties(textBox);
            ApplyStyle(true, false, textBox);
            ApplyBinding(textBox, TextBox.TextProperty);
            return textBox;
        }

        public override FrameworkElement GenerateElement(DataGridCell cell, IDataGridDataSource dataSource)
        {
            var textBlock = new TextBlock();
            SyncProperties(textBlock);
            ApplyStyle(false, false, textBlock);
            ApplyBinding(textBlock, TextBlock.TextProperty);
            return textBlock;
        }

        public override void OnCellInput(InputEventArgs e)
        {
            // Non-text input becomes null after the as cast. An edit starts only when the helper
            // accepts the composed text, and the event is passed on so PrepareCellForEdit can see
            // it.
            if (DataGridHelper.HasNonEscapeCharacters(e as TextCompositionEventArgs))
            {
                BeginEdit(e, true);
            }
        }

        public override void PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            if (editingElement is TextBox textBox)
            {
                textBox.Focus();
                if (editingEventArgs is TextCompositionEventArgs textCompositionEventArgs)
                {
                    // The typed text replaces the cell value and the caret goes after it, so the
                    // keystroke that started the edit becomes the first input.
                    string text = ConvertTextForEdit(textCompositionEventArgs.Text);
                    textBox.Text = text;
                    textBox.Select(text.Length, 0);
                }
                else if (!(editingEventArgs is MouseButtonEventArgs) || !PlaceCaretOnTextBox(textBox, Mouse.GetPosition(textBox)))
                {
                    // Reached for non-text, non-mouse starts and for clicks that did not land on a
                    // character. A click on a character keeps the caret placed there instead.
                    textBox.SelectAll();
                }
            }
        }
    }
}
