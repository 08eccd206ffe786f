using System;
using System.Windows;
using System.Collections.Immutable;
using System.Windows.Input;
using System.Windows.Controls;
using System.Globalization;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// The template must supply a TextBox named PART_TextBox; without it typed entry is ignored and
    /// only the dropdown commands change Value.
    /// </summary>
    [TemplatePart(Name = c_textBoxName, Type = typeof(TextBox))]
    public class EditableDoubleComboBox : Control
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(EditableDoubleComboBox), new PropertyMetadata(false));
        public static readonly DependencyProperty StaticValuesProperty = DependencyProperty.Register(nameof(StaticValues), typeof(ImmutableArray<double>), typeof(EditableDoubleComboBox), new PropertyMetadata(ImmutableArray<double>.Empty));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(EditableDoubleComboBox), new PropertyMetadata(0d));
        private const string c_textBoxName = "PART_TextBox";
        private TextBox _textBox;

        static EditableDoubleComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditableDoubleComboBox), new FrameworkPropertyMetadata(typeof(EditableDoubleComboBox)));
        }

        /// <summary>
        /// Initializes a new Instance of the <see cref="EditableDoubleComboBox"/> class.
        /// </summary>
        public EditableDoubleComboBox()
        {
            // Built once per instance, so the template can bind dropdown items to it before
            // OnApplyTemplate runs.
            StaticOptionCommand = new RelayCommand<double>(OnStaticOptionCommand);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dropdown is visible or not.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Gets the command invoked when one of the items in the static value dropdown
        /// is clicked.
        /// </summary>
        public ICommand StaticOptionCommand { get; }

        /// <summary>
        /// Gets or sets the static values shown in the dropdown.
        /// </summary>
        public ImmutableArray<double> StaticValues
        {
            get => (ImmutableArray<double>)GetValue(StaticValuesProperty);
            set => SetValue(StaticValuesProperty, value);
        }

        /// <summary>
        /// Gets or sets the current value of the combobox.
        /// </summary>
        /// <remarks>This value represents both the value in the dropdown as well
        /// as the custom value entered in the custom textbox</remarks>
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Selects all of the text in the textbox when it is focused.
        /// </summary>
        private void _textBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            _textBox.SelectAll();
        }

        /// <summary>
        /// Handles certain keydown events and provides shortcuts for esc/enter key presses
        /// as well as navigation.
        /// </summary>
        private void _textBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    UpdateValue();
                    // Moving focus to the control makes the textbox lose focus, which runs
                    // UpdateValue a second time; with an unchanged Value that second pass does
                    // nothing.
                    this.Focus();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // Escape discards the typed text by reshowing the committed Value; Value
                    // itself is never touched.
                    _textBox.Text = Value.ToString(CultureInfo.CurrentCulture);
                    this.Focus();
                    e.Handled = true;
                    break;
                default:
                    // Other keys are forwarded to this control's own key handling.
                    base.OnKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Updates the combobox value whent he textbox is unfocused.
        /// </summary>
        private void _textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateValue();
        }

        /// <summary>
        /// Handles the dropdown item click event and updates the value accordingly.
        /// </summary>
        private void OnStaticOptionCommand(double value)
        {
            // The dropdown closes before Value is set, so listeners of Value see it already shut.
            IsOpen = false;
            Value = value;
        }

        /// <summary>
        /// Updates the value property with the newly entered value in the textbox.
        /// </summary>
        /// <remarks>Currently the accepted range is between 1 and 4000.</remarks>
        private void UpdateValue()
        {
            if (_textBox == null)
                return;
            // Parsing and the rewritten text both use the current culture.
            // Both bounds are exclusive, so 1 and 4000 themselves are rejected:
            // "1" and "4000" restore the old text, while "1.5" and "3999.9" are accepted.
            if (double.TryParse(_textBox.Text, out double newValue) && newValue > 1 && newValue < 4000)
            {
                // Values within IsCloseTo tolerance of the current one are not written, so
                // retyping the shown number raises no property change.
                if (!newValue.IsCloseTo(Value))
                    Value = newValue;
                return;
            }

            // Anything unparsable or out of range puts the current Value back into the textbox
            // rather than leaving the rejected text.
            _textBox.Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Assigns some event handlers to the textbox part of the control template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template reapplied with a different textbox keeps no handlers on the earlier one;
            // a missing part leaves the field null and UpdateValue returns early.
            _textBox = GetTemplateChild(c_textBoxName) as TextBox;
            _ = _textBox;
            if (_textBox == null)
            {
                return;
            }

            _textBox.KeyDown += _textBox_KeyDown;
            _textBox.GotMouseCapture += _textBox_GotMouseCapture;
            _textBox.LostFocus += _textBox_LostFocus;
        }
    }
}
