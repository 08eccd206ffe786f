using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Library.Commands;

namespace Dratanor.UI.WpfControls
{
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Allow two dependency properties . started in this class.")]
    public class EditableTextBlock : Control
    {
        /// <summary>
        /// A <see cref="DependencyProperty"/> for the <see cref="DefaultText"/> property.
        /// </summary>
        /// <remarks>More information is available at <see cref="https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx"/>.</remarks>
        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register(nameof(DefaultText), typeof(string), typeof(EditableTextBlock), new PropertyMetadata(null));

        /// <summary>
        /// A <see cref="DependencyProperty"/> for the <see cref="EditMode"/> property.
        /// </summary>
        /// <remarks>More information is available at <see cref="https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx"/>.</remarks>
        public static readonly DependencyProperty EditModeProperty = DependencyProperty.Register(nameof(EditMode), typeof(EditableTextBlockMode), typeof(EditableTextBlock),
            new PropertyMetadata(EditableTextBlockMode.DoubleClick));

        /// <summary>
        /// A <see cref="DependencyProperty"/> for the <see cref="IsInputMode"/> property.
        /// </summary>
        /// <remarks>More information is available at <see cref="https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx"/>.</remarks>
        public static readonly DependencyProperty IsInputModeProperty = DependencyProperty.Register(nameof(IsInputMode), typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));

        /// <summary>
        /// A <see cref="DependencyProperty"/> for the <see cref="MouseOverBrush"/> property.
        /// </summary>
        /// <remarks>More information is available at <see cref="https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx"/>.</remarks>
        public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.Register(nameof(MouseOverBrush), typeof(SolidColorBrush), typeof(EditableTextBlock), new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// A <see cref="DependencyProperty"/> for the <see cref="SlowClicked"/> property.
        /// </summary>
        /// <remarks>More information is available at <see cref="https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx"/>.</remarks>
        public static readonly DependencyProperty SlowClickedProperty = DependencyProperty.Register(nameof(SlowClicked), typeof(ICommand), typeof(EditableTextBlock), new PropertyMetadata(default(ICommand)));

        /// <summary>
        /// A <see cref="DependencyProperty"/> for the <see cref="Text"/> property.
        /// </summary>
        /// <remarks>More information is available at <see cref="https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx"/>.</remarks>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(EditableTextBlock), new PropertyMetadata(null));

        private const string c_textBlockName = "PART_TextBlock";

        private const string c_textBoxName = "PART_TextBox";

        /// <summary>
        /// This backing field is a plain field rather than the registered IsInputModeProperty, so
        /// bindings and styles on IsInputModeProperty never see the changes made here.
        /// </summary>
        private bool _isInputMode; // Do not use. Use IsInputMode property instead.

        private string _lastText;

        private TextBlock _textBlock;

        private TextBox _textBox;

        static EditableTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(typeof(EditableTextBlock)));
        }

        public string DefaultText
        {
            get => (string)GetValue(DefaultTextProperty);
            set => SetValue(DefaultTextProperty, value);
        }

        public EditableTextBlockMode EditMode
        {
            get => (EditableTextBlockMode)GetValue(EditModeProperty);
            set => SetValue(EditModeProperty, value);
        }

        /// <summary>
        /// Gets the textblock's current input state.
        /// </summary>
        public bool IsInputMode
        {
            get => _isInputMode;
            set
            {
                // Repeated requests to enter edit mode are no-ops, so _lastText keeps the text
                // from when editing began and is not overwritten mid-edit.
                if (_isInputMode == value)
                    return;

                _isInputMode = value;

                if (_isInputMode)
                {
                    HideUiElement(_textBlock);
                    ShowUiElement(_textBox);

                    TryGetFocus(_textBox);

                    // The snapshot is taken after the swap so that Escape can put this text back
                    // into the textbox.
                    _lastText = Text;
                }
                else
                {
                    HideUiElement(_textBox);
                    ShowUiElement(_textBlock);
                }
            }
        }

        public SolidColorBrush MouseOverBrush
        {
            get => (SolidColorBrush)GetValue(MouseOverBrushProperty);
            set => SetValue(MouseOverBrushProperty, value);
        }

        public ICommand SlowClicked
        {
            get => (ICommand)GetValue(SlowClickedProperty);
            set => SetValue(SlowClickedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // Empty or whitespace-only input falls back to DefaultText, which may itself be
                // null.
                if (string.IsNullOrWhiteSpace(value))
                {
                    // The setter writes _textBox directly once the template has been applied;
                    // before then, _textBox is null and only the property is set.
                    if (_textBox != null)
                        _textBox.Text = DefaultText;
                    SetValue(TextProperty, DefaultText);
                    return;
                }
                // Only space characters are trimmed; tabs and newlines at either end stay, e.g. "
                // a b " becomes "a b".
                var trimmedValue = value.TrimStart(' ').TrimEnd(' ');
                if (_textBox != null)
                    _textBox.Text = trimmedValue;
                SetValue(TextProperty, trimmedValue);
            }
        }

        private void DetailedInputTextboxOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits through the Text setter so the trimming and default rules apply
                // before edit mode ends.
                Text = _textBox.Text;
                IsInputMode = false;
            }
            else if (e.Key == Key.Escape)
            {
                // Escape restores the snapshot into the textbox only; Text is unchanged because it
                // was never committed.
                _textBox.Text = _lastText;
                IsInputMode = false;
            }
        }

        private void DetailedInputTextboxOnLostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving edit mode hides the textbox and can raise LostFocus again; this guard stops
            // that second event from committing once more.
            if (IsInputMode)
            {
                Text = _textBox.Text;
                IsInputMode = false;
            }
        }

        private static void HideUiElement(UIElement element)
        {
            // Hidden rather than Collapsed keeps layout space, so swapping the textblock and
            // textbox does not resize the control.
            if (element != null)
                element.Visibility = Visibility.Hidden;
        }

        private void OnSlowClicked()
        {
            IsInputMode = true;
        }

        private static void ShowUiElement(UIElement element)
        {
            if (element != null)
                element.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Attempts to set the keyboard focus into the passed element.
        /// </summary>
        /// <param name="part">Element or instance.</param>
        /// <remarks>If the current focus is already assigned to the passed-in or any of its sub-elements, no further action is taken.</remarks>
        private static void TryGetFocus(TextBox part)
        {
            if (part == null)
                return;

            // Focus is only requested when needed, but the text is always selected so typing
            // replaces it.
            if (!part.IsKeyboardFocusWithin)
                part.Focus();
            part.SelectAll();
        }

        /// <summary>
        /// Attaches to the even handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            // A fresh command is made each time the template is applied, replacing any value bound
            // or set from outside.
            SlowClicked = new RelayCommand(OnSlowClicked);
            _textBox = GetTemplateChild(c_textBoxName) as TextBox;
            _textBlock = GetTemplateChild(c_textBlockName) as TextBlock;
            // The textbox starts hidden so the control first shows as a read-only textblock.
            HideUiElement(_textBox);

            if (_textBox != null)
            {
                _textBox.KeyDown += DetailedInputTextboxOnKeyDown;
                _textBox.LostFocus += DetailedInputTextboxOnLostFocus;
            }
        }

        /// <summary>
        /// Handles the F2 key for editing.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                IsInputMode = true;
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Enables DoubleClick functionality.
        /// </summary>
        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click enters editing whatever EditMode is set to; the base handler is not
            // called.
            IsInputMode = true;
        }

        /// <summary>
        /// Handles the user's mouse clicking on the textblock. The textblock is set to edit mode on a single click
        /// when the edit mode is set to single click.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Other modes do nothing here, and the base handler is not called for any mode.
            switch (EditMode)
            {
                case EditableTextBlockMode.SingleClick:
                    IsInputMode = true;
                    break;
            }
        }
    }
}
